using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Engine.Cache;
using utils;
using Xmls;

/// <summary>
/// tutorial.xml: the steps; each distinct step label is a checkpoint (saved in the user's tutorial state when done).
/// </summary>
public class TutorialXmlWrapper : XmlWrapper
{
	public TutorialXmlWrapper(IFileCache fileCache) : base(fileCache, "tutorial.xml")
	{
	}

	public void Load()
	{
		read();
	}

	public List<XmlNode> GetTutorialChildNodes()
	{
		return root.getChildrenOfType("step");
	}

	public string[] GetTutorialCheckpoints()
	{
		return GetTutorialChildNodes().Select(x => x.attrAsString("label")).Distinct().ToArray();
	}

	public XmlNode GetTutorialStepByLabel(string label)
	{
		return root.findChild(x => x.attrAsString("label") == label);
	}
}
