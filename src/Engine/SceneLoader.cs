/*
 * Wraps SceneManager.LoadSceneAsync in a coroutine on the host. It copies the operation's progress
 * into an AsyncProcess that is returned before loading starts.
 */
using System.Collections;
using UnityEngine.SceneManagement;

namespace Engine
{
    public class SceneLoader : ISceneLoader
    {
        private ICoroutineHost _coroutineHost;

        public SceneLoader(ICoroutineHost coroutineHost)
        {
            _coroutineHost = coroutineHost;
        }

        public AsyncProcess loadScene(string name, LoadSceneMode mode)
        {
            AsyncProcess res = new AsyncProcess();

            _coroutineHost.StartCoroutine(loadSceneImp(name, mode, res));

            return res;
        }

        private IEnumerator loadSceneImp(string name, LoadSceneMode mode, AsyncProcess res)
        {
            var ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name, mode);
            
            while (!ao.isDone) {
                res.progress = ao.progress;
                yield return null;
            }

            // Set explicitly because the last value copied inside the loop comes from before
            // completion. isDone is set last, so a poller that sees it also sees full progress.
            res.progress = 1;
            res.isDone = true;
        }
    }
}
