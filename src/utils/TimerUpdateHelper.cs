/*
 * Drives a countdown shown as HH : MM : SS in any number of Text fields, ticking on each event of
 * a timer from the timers manager. startTimer splits the seconds and starts a fresh timer, and
 * each tick decrements and redraws. When the count is at zero, destroyCl stops the timer and runs
 * every finish callback registered through addData. _length counts the fields added and bounds the
 * redraw loops.
 */
using System;
using System.Collections.Generic;
using Engine.Time;
using UnityEngine;
using UnityEngine.UI;

namespace utils
{
	public class TimerUpdateHelper
	{
		private readonly ITimersManager _timersManager;
		private string _text = "";
		private Dictionary<TimeHelperType, Action> _finishCallbacks;
		private List<Text> _fields;
		private int _hh;
		private int _mm;
		private int _ss;
		private int _i;
		private int _length;
		private int _allSeconds;
		private Action<int> _onTimeChange;
		private Timer _timer;
		
		public TimerUpdateHelper(ITimersManager timersManager)
		{
			_fields = new List<Text>();
			_finishCallbacks = new Dictionary<TimeHelperType, Action>();
			_timersManager = timersManager;
		}

		//распределяем секунды в часы.. минуты и секунды 
		public void startTimer(int seconds, Action<int> onTimeChange = null)
		{
			_onTimeChange = onTimeChange;
			_allSeconds = seconds;
			// For example, 3725 seconds gives hh 1, mm (3725 - 3600) / 60 = 2 and ss 5, shown as
			// 01 : 02 : 05.
			_hh = (seconds / 60) / 60;
			_mm = (seconds - _hh * 3600) / 60;
			_ss = seconds - _hh * 3600 - _mm * 60;
			
			if (_timer != null)
			{
				removeTimer();
			}
			
			_timer = _timersManager.createTimer(1000);
			
			
			// Zero seconds finishes at once: the new timer is never started and every finish
			// callback runs.
			if (_ss == 0 && _mm == 0 && _hh == 0)
			{
				// окончили таймер, закрываем кадр
				destroyCl();
				return;
			}
			
			_text = (_hh < 10 ? "0" + _hh : _hh.ToString()) + " : "
				+ (_mm < 10 ? "0" + _mm : _mm.ToString()) + " : "
				+ (_ss < 10 ? "0" + _ss : _ss.ToString());
			
			for (_i = 0; _i < _length; _i++)
			{
				if (_fields[_i] != null)
				{
					_fields[_i].text = _text;
				}
			}
			
			_timer.onTimer += timerTicHandler;
			_timer.start();
			
		}
		
		public void destroyCl()
		{
			
			if (_timer != null)
			{
				_timer.onTimer -= timerTicHandler;
				_timer.stop();
			}
			
			// окончили таймер, закрываем кадр
			foreach (KeyValuePair<TimeHelperType, Action> entry in _finishCallbacks)
			{	
				entry.Value();
			}
		}
		
		
		private void timerTicHandler(TimerEvent e)
		{
			
			// Zero is checked before decrementing, so 00 : 00 : 01 first shows 00 : 00 : 00 and
			// the next tick finishes. The redraw and onTimeChange still run on that finishing
			// tick.
			if (_ss == 0 && _mm == 0 && _hh == 0)
			{
				// окончили таймер, закрываем кадр
				destroyCl();
			}

			else
			{
				_allSeconds--;
				_ss--;
				// Values borrow across units: 01 : 00 : 00 becomes 00 : 59 : 59.
				if (_ss < 0)
				{
					_ss = 59;
					_mm--;
					if (_mm < 0)
					{
						_mm = 59;
						_hh--;
						if (_hh < 0)
						{
							_hh = 0;
						}
					}
				}
			}
			
			_text = (_hh < 10 ? "0" + _hh : _hh.ToString()) + " : "
				+ (_mm < 10 ? "0" + _mm : _mm.ToString()) + " : "
				+ (_ss < 10 ? "0" + _ss : _ss.ToString());
			
			for (_i = 0; _i < _length; _i++)
			{
				if (_fields[_i] != null)
				{
					_fields[_i].text = _text;
				}
			}

			if (_onTimeChange != null)
			{
				_onTimeChange.Invoke(_allSeconds);
			}
		}
		
		public void addData(TimeHelperType type, Text field, Action callback)
		{
			// Removing first lets a type's callback be replaced without Add throwing on a
			// duplicate key; a null callback just clears it.
			if (_finishCallbacks.ContainsKey(type))
			{
				_finishCallbacks.Remove(type);
			}
			
			if (field != null && _fields.IndexOf(field) == -1)
			{
				_fields.Add(field);
				field.text = _text;
				_length++;
			}
			
			if (callback != null)
			{
				_finishCallbacks.Add(type, callback);
			}
		}
		
		public void removeTimer()
		{
			if (_timer != null)
			{
				_timer.onTimer -= timerTicHandler;
				_timer.stop();
			}
		}
	}
}
