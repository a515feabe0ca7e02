/*
 * Drives story text and cutscene scenes around stage start, resume, stage clear and the result
 * screen, reacting to game status, game event, UI event and phase gauge streams subscribed in
 * Start. Each reaction runs a coroutine that reads the ScenarioFlag block of the save, asks
 * TextData for a text entry and shows it through WaitEventText, which records shown ids so each
 * plays only once. Progress is tracked by comparing the saved ScenarioFlag.PhaseNo with _PhaseNo,
 * the highest phase reached, so only newly crossed phases trigger text. Full cutscenes load the
 * ScenarioEvent scene additively and wait for GameEvent.ScenarioFinished.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using UnityGame.Core;
using UnityGame.App;
using UnityGame.App.View;
using UnityGame.App.Scenario;
using UnityGame.App.Tutorial;
using UnityGame.Utility;

namespace UnityGame.App
{
    public class Eventer : MonoBehaviour
    {
        /// <summary>
        /// Holds the lines while the ScenarioText scene is open; WaitEventText waits until this is
        /// set back to null before unloading that scene.
        /// </summary>
        public List<string> TextEventData { get; set; }

        bool _IsNext;
        /// <summary>
        /// One-based number of the highest phase reached; it starts from the saved ProgressPhaseNo
        /// and is only raised by gauge updates.
        /// </summary>
        int _PhaseNo;
        /// <summary>
        /// Latest gauge data whose BossPhaseIndex has at least two entries; EventStart and
        /// EventResult read entries 0 and 1.
        /// </summary>
        PhaseGauge.Data _PhaseInfo;

        /// <summary>
        /// Member names are turned into text keys with ToString; the two Phase_N_ members are
        /// templates whose "_N_" is replaced by a phase number.
        /// </summary>
        public enum EventType
        {
            Start,
            Clear,
            Boss1_Encounter_Retry,
            Boss1_Encounter_Start,
            Boss1_Kill_Retry,
            Boss1_Kill_Start,
            Boss2_Encounter_Retry,
            Boss2_Encounter_Start,
            Phase_N__Retry,
            Phase_N__Start,
        }

        void Start()
        {
            var save = SaveManager.Instance;

            var streamStatus = GameController.Instance.StreamStatus;
            var streamEvent = GameController.Instance.StreamEvent;
            var streamUIResult = UIManager.Instance.StreamEvent
                .Where(x => x == UIEvent.Result)
                ;
            var streamPhaseGauge = GameController.Instance.StreamPhaseGauge;

            _PhaseNo = save.Game.ProgressPhaseNo;

            // The one-frame delay lets the Init status finish spreading before any event coroutine
            // starts.
            streamStatus
                .Where(s => s == GameStatus.Init)
                .Where(_ => !TutorialManager.IsTutorial)
                .DelayFrame(1)
                .Subscribe(_ =>
                {
                    // A pending EventNo plays its cutscene first; if no such scenario exists, only
                    // the start text runs and the flag is cleared so it is not retried.
                    if (save.Game.ScenarioFlag.EventNo > 0)
                    {
                        if (ScenarioEvent.IsExistScenario(save.Game.ScenarioFlag.EventNo, "Scenario"))
                        {
                            StartCoroutine(EventScenarioEvent());
                        }
                        else
                        {
                            StartCoroutine(EventStageStart());
                            save.Game.ScenarioFlag.EventNo = 0;
                        }
                    }
                    else
                    if (save.Game.ScenarioFlag.PhaseNo == 1)
                    {
                        StartCoroutine(EventStageStart());
                    }
                    else
                    {
                        StartCoroutine(EventStart());
                    }
                });

            streamEvent
                .Where(e => e == GameEvent.StageClear)
                .Subscribe(_ =>
                {
                    StartCoroutine(EventStageClear());
                });

            streamUIResult
                .Subscribe(_ =>
                {
                    StartCoroutine(EventResult());
                });

            streamPhaseGauge
                .Where(x => x.BossPhaseIndex.Count >= 2)
                .Subscribe(x =>
                {
                    _PhaseInfo = x;
                    // Adding 1 turns the zero-based gauge index into a phase number, and Max stops
                    // it from going backwards, e.g. stored 4 and index 2 keeps 4.
                    _PhaseNo = Mathf.Max(_PhaseNo, x.CurrentPhaseIndex + 1);
                });

            // A first play loads the Tutorial scene on top; it is unloaded when TutorialFinished
            // arrives while the tutorial is active.
            if (save.Game.PlayCount == 0)
            {
                SceneManager.LoadScene("Tutorial", LoadSceneMode.Additive);
            }

            streamEvent
                .Where(_ => TutorialManager.IsTutorial)
                .Where(x => x == GameEvent.TutorialFinished)
                .Subscribe(_ =>
                {
                    SceneManager.UnloadSceneAsync("Tutorial");
                })
                ;
        }


        /// <summary>
        /// Param0 is the text to show and Param1 its id; with null text or an id already in TextId
        /// this ends at once without waiting a frame.
        /// </summary>
        IEnumerator WaitEventText(Param2<List<string>, string> param)
        {
            var save = SaveManager.Instance;
            if (param.Param0 != null && !save.Game.ScenarioFlag.TextId.Any(x => x.Equals(param.Param1)))
            {
                TextEventData = param.Param0;
                SceneManager.LoadScene("ScenarioText", LoadSceneMode.Additive);
                // Checks once per frame, so the coroutine stays here until TextEventData is
                // cleared.
                while (TextEventData != null)
                {
                    yield return null;
                }
                SceneManager.UnloadSceneAsync("ScenarioText");
                // Recording the id after display is what keeps the same text from showing again on
                // later calls.
                save.Game.ScenarioFlag.TextId.Add(param.Param1);
            }
        }


        /// <summary>
        /// Shows the stage's Start text, then releases the game with WaitTap.
        /// </summary>
        IEnumerator EventStageStart()
        {
            var save = SaveManager.Instance;
            var round = save.Game.ScenarioFlag.Round;
            var stageNo = save.Game.ScenarioFlag.StageNo;
            var param = TextData.GetScenario(stageNo, round, EventType.Start.ToString());
            yield return this.WaitEventText(param);
            GameController.Instance.SendEvent(GameEvent.WaitTap);
            save.Game.ScenarioFlag.PhaseNo = 2;
        }


        /// <summary>
        /// Plays the pending cutscene, then chains into EventStageStart as a separate coroutine
        /// that this one does not wait for.
        /// </summary>
        IEnumerator EventScenarioEvent()
        {
            var save = SaveManager.Instance;
            var maskBackup = Camera.main.cullingMask;

            ScenarioEvent.EventNo = save.Game.ScenarioFlag.EventNo;
            ScenarioEvent.EventPrefix = "Scenario";

            SceneManager.LoadScene("ScenarioEvent", LoadSceneMode.Additive);
            // A mask of 0 makes the main camera draw nothing while the cutscene scene is shown;
            // the saved mask is restored afterwards.
            Camera.main.cullingMask = 0;

            yield return GameController.Instance.StreamEvent
                .Where(e => e == GameEvent.ScenarioFinished)
                .First()
                .ToYieldInstruction()
                ;

            // Any exception from the unload is swallowed so the mask restore and flag reset still
            // run.
            try
            {
                SceneManager.UnloadSceneAsync("ScenarioEvent");
            }
            catch {}

            Camera.main.cullingMask = maskBackup;
            FadeManager.Instance.BlackIn(1.0f);
            save.Game.ScenarioFlag.EventNo = 0;

            StartCoroutine(EventStageStart());
        }


        /// <summary>
        /// Sequence takes about 3.5 seconds of fades before the Clear text: white out, GameOver
        /// status while white, then white in.
        /// </summary>
        IEnumerator EventStageClear()
        {
            var save = SaveManager.Instance;
            var round = save.Game.ScenarioFlag.Round;
            var stageNo = save.Game.ScenarioFlag.StageNo;
            var param = TextData.GetScenario(stageNo, round, EventType.Clear.ToString());

            FadeManager.Instance.WhiteOut(1.0f);
            yield return new WaitForSeconds(1.0f);
            GameController.Instance.SendStatus(GameStatus.GameOver);

            yield return new WaitForSeconds(0.5f);
            FadeManager.Instance.WhiteIn(1.0f);
            yield return new WaitForSeconds(1.0f);

            yield return this.WaitEventText(param);

            // The ending is looked up by stage number with the "Ending" prefix and awaited before
            // the clear is reported.
            if (ScenarioEvent.IsExistScenario(stageNo, "Ending"))
            {
                yield return this.EventEnding();
            }

            GameController.Instance.SendEvent(GameEvent.StageClearEventFinished);

            // Flags are rewritten only after StageClearEventFinished is sent; Round moves one past
            // ProgressRound, and StageNo and PhaseNo copy progress before saving.
            save.Game.ScenarioFlag.Round = save.Game.ProgressRound + 1;
            save.Game.ScenarioFlag.StageNo = save.Game.ProgressStageNo;
            save.Game.ScenarioFlag.PhaseNo = save.Game.ProgressPhaseNo;
            save.Save();

            _PhaseNo = save.Game.ProgressPhaseNo;
        }


        /// <summary>
        /// Fades to black, plays the stage's Ending cutscene with the camera hidden, then restores
        /// the mask and fades in.
        /// </summary>
        IEnumerator EventEnding()
        {
            var save = SaveManager.Instance;
            FadeManager.Instance.BlackOut(1.0f);
            yield return new WaitForSeconds(1.0f);

            var maskBackup = Camera.main.cullingMask;

            ScenarioEvent.EventNo = save.Game.ScenarioFlag.StageNo;
            ScenarioEvent.EventPrefix = "Ending";

            SceneManager.LoadScene("ScenarioEvent", LoadSceneMode.Additive);

            Camera.main.cullingMask = 0;

            FadeManager.Instance.BlackIn(0.5f);

            yield return GameController.Instance.StreamEvent
                .Where(e => e == GameEvent.ScenarioFinished)
                .First()
                .ToYieldInstruction()
                ;

            try
            {
                SceneManager.UnloadSceneAsync("ScenarioEvent");
            }
            catch {}

            Camera.main.cullingMask = maskBackup;
            FadeManager.Instance.BlackIn(1.0f);
        }

        /// <summary>
        /// Plays text for every phase crossed since the saved PhaseNo, then boss texts, then sends
        /// WaitTap.
        /// </summary>
        IEnumerator EventStart()
        {
            var save = SaveManager.Instance.Game;
            var round = save.ScenarioFlag.Round;
            var stageNo = save.ScenarioFlag.StageNo;
            var prevPhaseNo = save.ScenarioFlag.PhaseNo;
            var nowPhaseNo = this._PhaseNo;

            // prevPhaseNo and nowPhaseNo were captured first, so raising the saved value here does
            // not change which texts play.
            save.ScenarioFlag.PhaseNo = Mathf.Max(save.ScenarioFlag.PhaseNo, _PhaseNo);

            for (var i = prevPhaseNo + 1; i <= nowPhaseNo; i++)
            {
                // "Phase_N__Start" with i = 3 becomes "Phase3_Start"; all phase texts play before
                // any boss text.
                var id = EventType.Phase_N__Start.ToString().Replace("_N_", string.Format("{0}", i));
                var param = TextData.GetScenario(stageNo, round, id);
                yield return this.WaitEventText(param);
            }

            // Example: prev 2, now 5, BossPhaseIndex[0] 2 gives boss1PhaseNo 3, and 2 < 3 <= 5
            // plays the encounter text.
            var boss1PhaseNo = _PhaseInfo.BossPhaseIndex[0] + 1;
            if (_PhaseInfo.BossPhaseIndex.Count >= 1 && prevPhaseNo < boss1PhaseNo && boss1PhaseNo <= nowPhaseNo)
            {
                var param = TextData.GetScenario(stageNo, round, EventType.Boss1_Encounter_Start.ToString());
                yield return this.WaitEventText(param);
            }

            // The kill text uses the phase after the boss phase; in the example above phase 4 is
            // crossed, so it plays too.
            if (_PhaseInfo.BossPhaseIndex.Count >= 1 && prevPhaseNo < boss1PhaseNo + 1 && boss1PhaseNo + 1 <= nowPhaseNo)
            {
                var param = TextData.GetScenario(stageNo, round, EventType.Boss1_Kill_Start.ToString());
                yield return this.WaitEventText(param);
            }

            // With BossPhaseIndex[1] 5, boss2PhaseNo is 6, which is above now 5, so the second
            // encounter text is skipped.
            var boss2PhaseNo = _PhaseInfo.BossPhaseIndex[1] + 1;
            if (_PhaseInfo.BossPhaseIndex.Count >= 2 && prevPhaseNo < boss2PhaseNo && boss2PhaseNo <= nowPhaseNo)
            {
                var param = TextData.GetScenario(stageNo, round, EventType.Boss2_Encounter_Start.ToString());
                yield return this.WaitEventText(param);
            }

            GameController.Instance.SendEvent(GameEvent.WaitTap);
        }


        /// <summary>
        /// Same crossing checks as EventStart but with Retry keys, ending with ResultEventEnd for
        /// the UI.
        /// </summary>
        IEnumerator EventResult()
        {
            var save = SaveManager.Instance.Game;
            var round = save.ScenarioFlag.Round;
            var stageNo = save.ScenarioFlag.StageNo;
            var prevPhaseNo = save.ScenarioFlag.PhaseNo;
            var nowPhaseNo = this._PhaseNo;

            // The saved PhaseNo is not raised here, so a later EventStart still sees these phases
            // as newly crossed.
            for (var i = prevPhaseNo + 1; i <= nowPhaseNo; i++)
            {
                var id = EventType.Phase_N__Retry.ToString().Replace("_N_", string.Format("{0}", i));
                var param = TextData.GetScenario(stageNo, round, id);
                yield return this.WaitEventText(param);
            }

            var boss1PhaseNo = _PhaseInfo.BossPhaseIndex[0] + 1;
            if (_PhaseInfo.BossPhaseIndex.Count >= 1 && prevPhaseNo < boss1PhaseNo && boss1PhaseNo <= nowPhaseNo)
            {
                var param = TextData.GetScenario(stageNo, round, EventType.Boss1_Encounter_Retry.ToString());
                yield return this.WaitEventText(param);
            }

            if (_PhaseInfo.BossPhaseIndex.Count >= 1 && prevPhaseNo < boss1PhaseNo + 1 && boss1PhaseNo + 1 <= nowPhaseNo)
            {
                var param = TextData.GetScenario(stageNo, round, EventType.Boss1_Kill_Retry.ToString());
                yield return this.WaitEventText(param);
            }

            var boss2PhaseNo = _PhaseInfo.BossPhaseIndex[1] + 1;
            if (_PhaseInfo.BossPhaseIndex.Count >= 2 && prevPhaseNo < boss2PhaseNo && boss2PhaseNo <= nowPhaseNo)
            {
                var param = TextData.GetScenario(stageNo, round, EventType.Boss2_Encounter_Retry.ToString());
                yield return this.WaitEventText(param);
            }

            UIManager.Instance.SendEvent(UIEvent.ResultEventEnd);
        }
    }
}
