/*
 * Fires a list of ActionBlueprint actions in time with the playing song, each at a measure and
 * beat counted from referenceMeasure. SetupAndStart stores the schedule and works out which pass
 * of the pattern the song is already in. It skips actions whose markers have passed and can fire
 * the latest group at once, then starts the RhythmTick coroutine. RhythmTick waits for the
 * reference marker and fires due actions through ExecuteActions, which advances curActionIndex. At
 * the pattern's end it either loops by moving referenceMeasure or stops and sends an end action.
 * Both paths stop at the first action not yet due, so the list must be in time order.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RhythmTimer : MonoBehaviour {
	protected List<ActionBlueprint> actions;
	protected ProcessAction callback;

	public int totalMeasures;
	protected float totalBeats;
	public int referenceMeasure;
	
	public int curActionIndex;
	
	public float beatOffset = 0.0f;
	protected bool loop;
	protected bool restartOnVerseChange;
	
	public bool running = false;
	public delegate void ProcessAction(ActionBlueprint action);

	public static string COMPLETED {
		get {
			return "rhythmtimer_completed";
		}
	}

	public void SetupAndStart(List<ActionBlueprint> actions, int totalMeasures, float totalBeats, ProcessAction callback, bool loop, float beatOffset, bool approximateEntryBeat, bool restartOnVerseChange) {
		// Stopping first keeps an earlier RhythmTick from running on with the old schedule.
		Stop();
		if (actions == null) {
			Debug.LogWarning("Warning: ''" + gameObject.name + "'' passed an empty action List into RhythmTimer.SetupAndStart().");
			return;
		}

		this.actions = actions;
		this.totalMeasures = totalMeasures;
		this.totalBeats = totalBeats;
		this.callback = callback;
		this.beatOffset = beatOffset;
		this.loop = loop;
		this.restartOnVerseChange = restartOnVerseChange;

		if (!SongManager.SongPlaying()) {
			referenceMeasure = 1;
			curActionIndex = 0;
		} else {
			// Adds whole pattern passes since the verse start: if one pass takes 4 s and the song
			// is 9 s past the verse start, the cast gives 2 and referenceMeasure is the verse
			// start plus 2 * totalMeasures.
			referenceMeasure = SongManager.GetCurVerseStartMeasure() + totalMeasures * (int)((SongManager.songStopWatch.ElapsedMilliseconds * (1.0f / 1000.0f) - SongManager.ToSeconds(SongManager.GetCurVerseStartMeasure() - 1, 0)) / SongManager.ToSeconds(totalMeasures, totalBeats));
			List<ActionBlueprint> doNow = new List<ActionBlueprint>();
			// Counts the actions already passed; if the whole pattern has passed too, advances one
			// pattern and counts again.
			while (true) {
				curActionIndex = 0;
				bool setup = true;
				foreach (ActionBlueprint action in actions) {
					if (SongManager.CheckIfMarkerPassed(referenceMeasure + action.measure - 1, action.beat + beatOffset)) {
						++curActionIndex;
						if (SongManager.CheckIfMarkerPassed(referenceMeasure + totalMeasures, totalBeats + beatOffset + TSGSystem.BEAT_ERROR)) {
							referenceMeasure += totalMeasures;
							setup = false;
							break;
						} else if (doNow.Count == 0 || (action.measure == doNow[0].measure && action.beat == doNow[0].beat)) {
							doNow.Add(action);
						} else {
							doNow.Clear();
							doNow.Add(action);
						}
					} else {
						break;
					}
				}
				if (!setup) {
					continue;
				}
				break;
			}
			// With approximateEntryBeat, that latest group fires only if it is less than a quarter
			// beat late.
			if (approximateEntryBeat && doNow.Count > 0 && !SongManager.CheckIfMarkerPassed(referenceMeasure + doNow[0].measure - 1, doNow[0].beat + beatOffset + 0.25f)) {
				foreach (ActionBlueprint action in doNow) {
					callback(action);
				}
			}
		}
		running = true;
		StartCoroutine("RhythmTick");
	}

	protected IEnumerator RhythmTick() {
		while (running) {
			if (SongManager.SongPlaying() && SongManager.CheckIfMarkerPassed(referenceMeasure, beatOffset)) {
				while (running) {
					if (!SongManager.SongPlaying()) {
						break;
					}
					// A pass ends when the pattern's last beat (plus BEAT_ERROR) has passed or,
					// with restartOnVerseChange, a newer verse has reached its first beat.
					if (SongManager.CheckIfMarkerPassed(referenceMeasure + totalMeasures, totalBeats + beatOffset + TSGSystem.BEAT_ERROR) || (restartOnVerseChange && SongManager.GetCurVerseStartMeasure() > referenceMeasure && SongManager.CheckIfMarkerPassed(SongManager.GetCurVerseStartMeasure(), 1 + beatOffset))) {
						if (!loop) {
							// Stopped before the callback, so a schedule the callback starts on
							// this timer keeps running.
							Stop();
							if (callback != null) {
								callback(new ActionBlueprint(-1, -1, "end", null));
							}
							break;
						} else {
							// Jumps to the new verse start if a verse change ended the pass;
							// otherwise moves ahead one pattern length.
							referenceMeasure = (restartOnVerseChange && SongManager.GetCurVerseStartMeasure() > referenceMeasure && SongManager.CheckIfMarkerPassed(SongManager.GetCurVerseStartMeasure(), 1 + beatOffset)) ? SongManager.GetCurVerseStartMeasure() : referenceMeasure + totalMeasures;
							curActionIndex = 0;
							if (actions.Count > 0) {
								ActionBlueprint nextAction = actions[curActionIndex];
								// An action on measure 1 beat 1 fires at the wrap itself, so the
								// check below can still fire the next action this frame.
								if (nextAction.measure == 1 && nextAction.beat == 1) {
									ExecuteActions(nextAction);
								}
							}
						}
					}
					// At most one further action fires per frame here, so actions that share a
					// marker go out on consecutive frames.
					if (curActionIndex < actions.Count) {
						ActionBlueprint nextAction = actions[curActionIndex];
						if (SongManager.CheckIfMarkerPassed(referenceMeasure + nextAction.measure - 1, nextAction.beat + beatOffset)) {
							ExecuteActions(nextAction);
						}
					}
					if (!running) {
						Stop();
						break;
					}
					yield return null;
				}
			} else {
				yield return null;
			}
			if (!running) {
				Stop();
				break;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	protected void ExecuteActions(ActionBlueprint action) {
		++curActionIndex;
		callback(action);
	}

	public void Stop() {
		running = false;
		StopCoroutine("RhythmTick");
	}
	
	public void Pause() {}

	public bool IsRunning() {
		return running;
	}
}
