/*
 * Keeps the task list in LocalServer's shared properties cache under 't'. It seeds that entry from
 * the tasks cached at session start and persists changes through LocalDataManager.
 */
using System.Collections.Generic;

using LitJson;

namespace Server
{
    public class SBaseTask : ISTask
    {
        protected const string KEY_TASKS = "t";
        protected const string KEY_TASKS_OLD = "to";

        Dictionary<string, object> pairs;

        public JsonData getTasks()
        {
            object tasks;
            LocalServer.instance.properties.TryGetValue(KEY_TASKS, out tasks);

            // A missing or null entry is filled from LocalServer.instance.tasks, which is null
            // before the '/a/i' request.
            if (tasks == null)
            {
                LocalServer.instance.properties[KEY_TASKS] =
                    LocalServer.instance.tasks != null ? LocalServer.instance.tasks : null;
            }

            return (JsonData)LocalServer.instance.properties[KEY_TASKS];
        }

        public void setTasks(JsonData tasks)
        {
            LocalServer.instance.properties[KEY_TASKS] = tasks;

            this.pairs = new Dictionary<string, object>();
            this.pairs.Add(KEY_TASKS, tasks);

            LocalDataManager.asyncDataUpdate("", KEY_TASKS, pairs);
        }
    }
}
