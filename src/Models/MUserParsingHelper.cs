/*
 * Static helpers that turn a user's server JSON into model data. unlockCountSet finds an unlock
 * index in a list of per-entry dictionaries. parseBonusLevels builds bonus level progress keyed by
 * a numeric id. parseTasks builds a task list in the order of the task XML nodes, pairing each
 * task with its JSON progress when there is any.
 */
using System.Collections.Generic;
using Xmls;

namespace Models {
    public static class MUserParsingHelper {
        /// <summary>
        /// Scans the entries in order and sets unlock to the index of the last entry before the
        /// first zero item. Every item under every key is checked, and string items are read as
        /// integers. Example: [{a:[1,2]},{b:[3,0]}] gives 0. If no item is zero, the result is the
        /// last index; a zero in entry 0 gives -1, and an empty array gives 0.
        /// </summary>
        public static void unlockCountSet(LitJson.JsonData[] value, out int unlock) {
            unlock = 0;
            for (int i = 0; i < value.Length; i++) {
                System.Collections.IDictionary dict = value[i];
                foreach (string key in dict.Keys) {
                    System.Collections.IList items = (System.Collections.IList)dict[key];
                    for (int j = 0; j < items.Count; j++) {
                        LitJson.JsonData d = value[i][key][j];
                        if (d.IsString) {
                            if (System.Convert.ToInt64(d.ToString()) == 0) {
                                unlock = i - 1;
                                return;
                            } else {
                                unlock = i;
                            }
                        } else {
                            if ((int)d == 0) {
                                unlock = i - 1;
                                return;
                            } else {
                                unlock = i;
                            }
                        }
                    }
                }
            }
        }

        public static Dictionary<int, BaseUser.MapProgressData> parseBonusLevels(LitJson.JsonData value) {
            Dictionary<int, BaseUser.MapProgressData> newDict = new Dictionary<int, BaseUser.MapProgressData>();
            System.Collections.IDictionary dict = value;
            if (dict.Count > 0) {
                foreach (string key in dict.Keys) {
                    BaseUser.MapProgressData bonusLevel = new BaseUser.MapProgressData();
                    bonusLevel.StarsCount = utils.JsonDataAdapter.toInt(value[key]["s"]);
                    bonusLevel.ActiveDate = utils.JsonDataAdapter.toLong(value[key]["t"]);
                    bonusLevel.GoldCount = utils.JsonDataAdapter.toInt(value[key]["g"]);
                    // Keys have one leading character before the number, so a key such as x12
                    // gives id 12; if two keys give the same id, Add throws.
                    bonusLevel.Id = getBonusLevelId(key);
                    // The at and ig fields are optional; when they are absent, Attempts and IsGold
                    // keep their default values.
                    if (utils.JsonDataAdapter.hasOwnProperty(value[key], "at")) {
                        bonusLevel.Attempts = utils.JsonDataAdapter.toInt(value[key]["at"]);
                    }
                    if (utils.JsonDataAdapter.hasOwnProperty(value[key], "ig")) {
                        bonusLevel.IsGold = bool.Parse(value[key]["ig"].ToString());
                    }
                    newDict.Add(bonusLevel.Id, bonusLevel);
                }
            }
            return newDict;
        }

        private static int getBonusLevelId(string levelKey) {
            return int.Parse(levelKey.Substring(1));
        }

        public static List<Task> parseTasks(LitJson.JsonData data, TasksXmlWrapper tasksXmlWrapper) {
            List<Task> tasks = new List<Task>();
            System.Xml.XmlNode tasksNode = tasksXmlWrapper.TasksNode;
            int tasksCount = tasksNode.ChildNodes.Count;
            List<int> xmlIDs = new List<int>();
            for (int i = 0; i < tasksCount; i++) {
                System.Xml.XmlNode xmlData = tasksNode.ChildNodes[i];
                int taskId = utils.XmlDataAdapter.attrAsInt(xmlData, "id", false);
                xmlIDs.Add(taskId);
                // A task with no progress entry in data is still added, built with null progress.
                if ((data.Count > 0) && (utils.JsonDataAdapter.hasOwnProperty(data, taskId.ToString()))) {

                    tasks.Add(new Task(xmlData, data[taskId.ToString()]));
                } else {
                    tasks.Add(new Task(xmlData, null));
                }
            }
            for (int i = 0; i < tasks.Count; i++) {
                Task task = tasks[i];
                if (!xmlIDs.Contains(task.id)) {
                    tasks.Remove(task);
                }
            }
            return tasks;
        }
    }
}
