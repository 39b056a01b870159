/*
 * Runs countdown and count-up timers from one coroutine that ticks about once per server second.
 * Registering a timer adds it to the shared controller, which is created on first use.
 * HandleCoroutine starts the coroutine on App.instance when the first timer exists and stops it
 * when none remain. Each tick reads App.ServerNow once and passes that value to every timer.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;


namespace drataVio.core {
	public sealed class TimerController {

		private static TimerController _instance; 

		private readonly List<ITimer> _timers = new List<ITimer>();

		private Coroutine _tickCoroutine = null;

		private static TimerController Instance() {
			if(_instance == null) _instance = new TimerController();
			return _instance;
		}

		public static UpTimer RegisterUpTimer(DateTime start, UpTimer.TickDelegate tick) {
			var instance = Instance();

			var timer = new UpTimer(start, tick);
			instance._timers.Add(timer);

			instance.HandleCoroutine();

			return timer;
		}

		public static Timer RegisterTimer(DateTime end, Timer.DoneDelegate doneDelegate) {
			return RegisterTimer(end, null, 1, doneDelegate);
		}

		public static Timer RegisterTimer(DateTime end, Timer.TickDelegate tickDelegate, int interval) {
			return RegisterTimer(end, tickDelegate, interval, null);
		}

		public static Timer RegisterTimer(DateTime end, Timer.TickDelegate tickDelegate, int interval = 1, Timer.DoneDelegate done = null) {
			var instance = Instance();

			var timer = new Timer(end, tickDelegate, interval, done);
			instance._timers.Add(timer);

			instance.HandleCoroutine();

			return timer;
		}

		public static void DeregisterTimer(ITimer timer) {
			var instance = Instance();

			instance._timers.Remove(timer);

			instance.HandleCoroutine();
		}

		private void HandleCoroutine() {
			if(_tickCoroutine == null && _timers.Count >= 1) {
				// start Coroutine
				_tickCoroutine = App.instance.StartCoroutine(Tick());
			}
			else if(_tickCoroutine != null && _timers.Count == 0) {
				// stop Coroutine
				App.instance.StopCoroutine(_tickCoroutine);
				_tickCoroutine = null;
			}
		}

		private IEnumerator Tick() {
			while(_timers.Count > 0) {
				// The wait below uses this value's milliseconds: at 12.250 s it waits 0.75 s, so
				// the next tick lands close to the next whole second.
				DateTime serverNow = App.ServerNow;

				// Looping over a snapshot lets a finished Timer deregister itself mid-loop. A
				// timer that throws is logged, and the others still tick.
				foreach(var timer in _timers.ToArray()) {
					try {
						timer.HandleTick(serverNow);
					}
                    catch(Exception e) {
                        Debug.LogException(e);
                    }
                }

				// sync with next server second
				yield return new WaitForSeconds(1 - serverNow.Millisecond * 0.001f);
			}

			// Clears _tickCoroutine, so the next registration starts a fresh coroutine.
			HandleCoroutine();
		}
		
		public sealed class Timer : ITimer {
			
			private readonly DateTime _end;
			private readonly TickDelegate _tick;
			private readonly int _interval;
			private readonly DoneDelegate _done;

			public Timer(DateTime end, TickDelegate tick, int interval, DoneDelegate done) {
				_end = end;
				_tick = tick;
				_interval = interval;
				_done = done;
			}

			public void HandleTick(DateTime serverUtc) {
				double remainingSeconds = (_end - serverUtc).TotalSeconds;

				// Ticks only when the rounded-up remaining seconds are a multiple of the interval.
				// With interval 5, 9.2 s rounds to 10 and ticks, while 7.4 s rounds to 8 and does
				// not.
				if(_tick != null && Math.Ceiling(remainingSeconds) % _interval == 0) {
					try {
						_tick(remainingSeconds);
					}
                    catch(Exception e) {
                        Debug.LogException(e);
                    }
                }

				// Deregisters before calling done, so done can safely register a new timer. The
				// final pass can also tick, because a ceiling of 0 is a multiple of any interval.
				if(remainingSeconds <= 0d) {
					TimerController.DeregisterTimer(this);
					if(_done != null) _done();
				}
			}

			public delegate void TickDelegate(double remainingSeconds);
			public delegate void DoneDelegate();
		}

		/// <summary>
		/// Has no end time, so it keeps ticking every second until it is deregistered.
		/// </summary>
		public sealed class UpTimer : ITimer {

			private readonly DateTime _start;
			private readonly TickDelegate _tick;
			
			public UpTimer(DateTime start, TickDelegate tick) {
				if(tick == null) throw new ArgumentNullException("tick");
				_tick = tick;
				_start = start;
			}

			public void HandleTick(DateTime serverUtc) {
				double elapsedSeconds = (serverUtc - _start).TotalSeconds;
				_tick(elapsedSeconds);
			}

			public delegate void TickDelegate(double elapsedSeconds);
		}

		public interface ITimer {
			void HandleTick(DateTime serverUtc);
		}

	}
}
