/*
 * Updates and completes tasks held in the task list that SBaseTask stores in the shared properties
 * cache.
 */
using LitJson;

namespace Server
{
    public class STask : SBaseTask
    {
        private const string FIELD_TYPE      = "y";
        private const string FIELD_STATUS    = "s";
        private const string FIELD_COUNT     = "c";

        private const int    FIELD_STATUS_OPEN = 0;
        private const int    FIELD_STATUS_PASS = 1;

        public void updateTasks(JsonData recievedTasks)
        {
            // A null or empty list leaves the stored tasks untouched.
            if (recievedTasks == null || recievedTasks.Count == 0) return;

            setTasks(recievedTasks);
        }

        /// <summary>
        /// Searches every task type for a key equal to the id as a string. The first matching task
        /// not yet passed gets status 1, is saved, and true is returned. E.g. {'x':{'42':{'s':0}}}
        /// with id 42 returns true and a repeat call returns false; no match or no tasks also give
        /// false.
        /// </summary>
        public bool setTaskComplete(int _tasLevel, int _taskId)
        {
            JsonData tasks = this.getTasks();
            if (tasks != null)
            {
                foreach (string taskType in tasks.Keys)
                {
                    JsonData typedTasks = tasks[taskType];
                    foreach (string taskKey in typedTasks.Keys)
                    {
                        if (_taskId.ToString() == taskKey)
                        {
                            JsonData task = typedTasks[taskKey];
                            if ((int)task[FIELD_STATUS] != STask.FIELD_STATUS_PASS)
                            {
                                task[FIELD_STATUS] = STask.FIELD_STATUS_PASS;
                                this.setTasks( tasks );

                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        public void save()
        {

        }
    }
}
