/*
 * Runs the level countdown in the kitchen. setLevelType reads the location's winCount as a
 * difficulty. For Easy and Medium it sets a time limit in seconds, taken from the location XML
 * plus the kitchen's bonus time, and start() then creates a timer whose ticks add up elapsed
 * milliseconds. Once the elapsed seconds reach the limit, the timer stops, finished is set and the
 * kitchen is told the level timer ended. Time spent with the application paused is measured and
 * subtracted.
 */
using System;
using System.Xml;
using kitchenLib;
using mapLib;
using Engine;
using Kitchen;
using Server;
using utils;
using Zenject;
using Debug = UnityEngine.Debug;
using ObjT = System.IComparable<int>;

public class TTimeCounter : UnityEngine.MonoBehaviour
{
    [Inject]
    private Engine.Time.ITimersManager _timersManager;
    [Inject]
    private IUIManager _uiManager;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _timeProgressHolder;

    [UnityEngine.HideInInspector]
    public bool finished = false;
    [UnityEngine.HideInInspector]
    public int time = 0;
    [UnityEngine.HideInInspector]
    public int timeLeft = 0;

    private LevelDifficulty _levelDifficulty;
    private Engine.Time.Timer _timer;
    private int _lastTime;
    private int _pauseStart;
    private int _pauseTime;

    private static TTimeCounter _win;
    /// <summary>
    /// Awake sets the instance. If it is still null, it is looked up among the children of the
    /// kitchen view.
    /// </summary>
    public static TTimeCounter win
    {
        get
        {
            if (_win == null)
                _win = TKitchen.instance.KitchenView.GetComponentInChildren<TTimeCounter>();
            return _win;
        }
    }

    private void Awake()
    {
        _win = this;
    }

    private void OnDestroy()
    {
        if (_timer != null)
            _timer.stop();
        _win = null; 
    }

    public void setLevelType(DoorType type)
    {
        finished = false;
        timeLeft = 0;
        // winCount is cast straight to the enum, so its number chooses the difficulty. Endless and
        // any other value get no time limit, and start() then creates no timer.
        _levelDifficulty = (LevelDifficulty) TKitchen.instance.loc.location.winCount;

        switch (_levelDifficulty)
        {
            case LevelDifficulty.Easy:
            case LevelDifficulty.Medium:
                time = getLevelTime() + TKitchen.instance.addTime;
                _timeProgressHolder.SetActive(true);
                break;
            case LevelDifficulty.Endless:
                // Пусто
                break;
            default:
                break;
        }
    }

    private int getLevelTime()
    {
        int difficultyId = (int)_levelDifficulty;
        // Finds the "difficulty" child whose "id" equals the difficulty's numeric value and
        // returns its "time" attribute.
        var childrenList = XmlDataAdapter.getChildrenAsList(TKitchen.instance.loc.location.xml["difficulty"]);
        XmlNode difficultyNode = childrenList.Find(x => 
            XmlDataAdapter.attrAsInt(x, "id") == difficultyId);
        return XmlDataAdapter.attrAsInt(difficultyNode, "time");
    }

    public void start()
    {
        switch (_levelDifficulty)
        {
            case LevelDifficulty.Easy:
            case LevelDifficulty.Medium:
                startLevelTimer();
                break;
        }
    }

    private void startLevelTimer()
    {
        _timer = _timersManager.createTimer(time);
        _timer.onTimer += onTimer;
        _timer.start();
        _lastTime = _timersManager.getTime();
    }

    private void onTimer(Engine.Time.TimerEvent type)
    {
        if(TKitchen.instance != null && !TKitchen.instance.paused)
        {
            // Despite its name, timeLeft counts elapsed milliseconds. Each tick adds the time
            // since the previous tick minus any application pause measured in between. While the
            // kitchen is paused nothing is added, but _lastTime still moves forward, so the paused
            // span is dropped.
            timeLeft += (_timersManager.getTime() - _lastTime) - _pauseTime;
            _pauseTime = 0;
        }
        _lastTime = _timersManager.getTime();

        int elapsedSeconds = timeLeft / 1000;

        // Integer division truncates, so with time 90 the level ends once timeLeft reaches 90000;
        // 89999 still gives 89 seconds.
        if (time - elapsedSeconds <= 0)
        {
            _timer.stop();
            finished = true;
            if (TKitchen.instance != null)
                TKitchen.instance.OnLevelTimerEnd();
        }
    }

    public void OnApplicationPause(bool pause)
    {
        Debug.LogFormat("[ANDROID] OnApplicationPause - pause = {0}, _pauseStart = {1}", pause, _pauseStart);
        this.executePauseAction(pause);
    }

    private void executePauseAction(bool pause)
    {
        // No pause is measured while a PauseWindow is open.
        if (win == null || _uiManager.findWindow(typeof(PauseWindow)) != null)
            return;
        if (pause)
            _pauseStart = this._timersManager.getTime();
        else
        {
            // A resume with no recorded pause start leaves _pauseTime as it was.
            if (_pauseStart > 0)
            {
                _pauseTime = this._timersManager.getTime() - _pauseStart;
                _pauseStart = 0;
            }
        }
    }
}
