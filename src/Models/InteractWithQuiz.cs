/*
 * Keeps the quiz feature flag read from game XML and the quiz and tutorial JSON taken from server
 * data. The first instance constructed is stored in the static instance field.
 */
using System.Xml;

using Engine;

using LitJson;

using utils;

using Xmls;

namespace Models
{
  public class InteractWithQuiz
  {
    public static InteractWithQuiz instance;

    public bool enabled;

    private readonly GameXmlWrapper _gameXml;
    private readonly ILog _log;

    private JsonData _initServerData;
    private JsonData _tutorialState;

    public InteractWithQuiz(GameXmlWrapper gameXml, ILog log)
    {
      _gameXml = gameXml;
      _log = log;

      parseXML();
      if (instance == null)
        instance = this;
    }

    private void parseXML()
    {
      XmlNode quizXml = _gameXml["quiz"];
      if (quizXml != null)
        enabled = XmlDataAdapter.attrAsInt(quizXml, "enabled") == 1 || true;
    }

    public void parseServerData(JsonData data)
    {
      if (JsonDataAdapter.hasOwnProperty(data, "q"))
      {
        // Quiz data is kept only when "q" is present.
        _initServerData = data["q"];
        // Tutorial state is read from "u" only when quiz data exists, so "u" is looked up only in
        // that case.
        if(JsonDataAdapter.hasOwnProperty(data["u"], "t"))
          _tutorialState = data["u"]["t"];
      }
    }

    public void checkState()
    {

    }
  }
}
