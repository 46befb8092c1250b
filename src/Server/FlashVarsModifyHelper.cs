/*
 * Parses the flash-vars JSON text, stores progressJsonData under the auth block's "vq" key and
 * returns the re-serialized text.
 */
using externalLib;
using LitJson;

using UnityEngine;

namespace Server
{
    public static class FlashVarsModifyHelper
    {
        public static string modify(JsonData progressJsonData, string fVarsBody)
        {
		   var fVarJson = Json.ToObject(fVarsBody);
			fVarJson[FlashVars.BLOCK__AUTH]["vq"] = progressJsonData;

			return Json.ToJson(fVarJson);
        }
    }
}
