// The start: boots the game in the engine stand-in, then reads one command a line from standard
// input and prints what changed on the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App;
using UnityGame.App.View;
using UnityGame.Core;
using UnityGame.Core.UI;

namespace UnityGame.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int width = 1080, height = 1920;
            var size = args.Length > 0 ? args[0].Split('x') : new string[0];
            if (size.Length == 2 && (!int.TryParse(size[0], out width) || !int.TryParse(size[1], out height)))
            {
                Console.WriteLine("usage: Example [WIDTHxHEIGHT]");
                return;
            }
            Scenes.Boot(width, height);
            var screen = Look();
            screen.ForEach(Console.WriteLine);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0) continue;
                var output = Execute(line);
                if (output != null) { Console.WriteLine(output); continue; }
                var now = Look();
                if (line.Trim() == "look") now.ForEach(Console.WriteLine);
                else
                {
                    foreach (var gone in screen.Except(now)) Console.WriteLine("- " + gone);
                    foreach (var shown in now.Except(screen)) Console.WriteLine("+ " + shown);
                }
                screen = now;
            }
        }

        /// <summary>Runs one command; returns a message when the command is wrong, else null.</summary>
        public static string Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var arg = words.Length > 1 ? words[1] : null;
            var errors = EngineHost.Errors.Count;
            try
            {
                switch (words[0])
                {
                    case "wait": EngineHost.Run(Number(arg)); break;
                    case "tap": EngineHost.Tap(); EngineHost.Frame(); break;
                    case "click":
                        var target = Scenes.Find(arg);
                        var button = target ? target.GetComponent<Button>() : null;
                        if (!EngineHost.Click(button)) return "no button to click: " + arg;
                        EngineHost.Frame();
                        break;
                    case "pause": EngineHost.Pause(true); EngineHost.Frame(); break;
                    case "resume": EngineHost.Pause(false); EngineHost.Frame(); break;
                    case "look": break;
                    case "status": GameController.Instance.SendStatus(Parse<GameStatus>(arg)); EngineHost.Frame(); break;
                    case "event": GameController.Instance.SendEvent(Parse<GameEvent>(arg)); EngineHost.Frame(); break;
                    case "ui": UIManager.Instance.SendEvent(Parse<UIEvent>(arg)); EngineHost.Frame(); break;
                    case "score": GameController.Instance.SendScore(new CustomInteger(Number(arg))); break;
                    case "coin": GameController.Instance.SendCoin(new CustomInteger(Number(arg))); break;
                    case "totalcoin": GameController.Instance.SendTotalCoin(new CustomInteger(Number(arg))); break;
                    case "stage": GameController.Instance.SendStageIndex((int)Number(arg)); break;
                    case "gauge": GameController.Instance.SendWeaponGauge(Number(arg)); break;
                    case "boss": GameController.Instance.SendBossVitality(Number(arg)); break;
                    case "phase":
                        // phase CURRENT BOSS1,BOSS2: the phase gauge's current and boss phase indices.
                        GameController.Instance.SendPhaseGauge(new PhaseGauge.Data
                        {
                            CurrentPhaseIndex = (int)Number(arg),
                            BossPhaseIndex = words[2].Split(',').Select(x => (int)Number(x)).ToList()
                        });
                        break;
                    default: return "unknown command: " + words[0];
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
            {
                return "wrong argument for " + words[0] + ": " + (arg ?? "(none)");
            }
            catch (Exception e)
            {
                // A script failed inside a call made for the missing stage code.
                return "error: " + e.Message;
            }
            return EngineHost.Errors.Count > errors ? "error: " + EngineHost.Errors.Last().Message : null;
        }

        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static T Parse<T>(string s) { return (T)Enum.Parse(typeof(T), s, true); }

        /// <summary>What the screen shows: a line per active object that shows something.</summary>
        public static List<string> Look()
        {
            var lines = new List<string>();
            foreach (var go in EngineHost.Objects.Where(g => g.activeInHierarchy))
            {
                var parts = new List<string>();
                var text = go.GetComponent<Text>();
                if (text && text.enabled && text.text.Length > 0) parts.Add("text \"" + text.text.Replace("\n", "\\n") + "\"");
                var image = go.GetComponent<Image>();
                if (image && image.enabled && (image.fillAmount < 1 || image.color.a < 1)) parts.Add(string.Format(CultureInfo.InvariantCulture, "fill {0:0.##} alpha {1:0.##}", image.fillAmount, image.color.a));
                var slider = go.GetComponent<Slider>();
                if (slider) parts.Add(string.Format(CultureInfo.InvariantCulture, "slider {0:0.##}", slider.value));
                var group = go.GetComponent<CanvasGroup>();
                if (group) parts.Add(string.Format(CultureInfo.InvariantCulture, "group alpha {0:0.##}", group.alpha));
                var button = go.GetComponent<Button>();
                if (button) parts.Add(button.interactable ? "button" : "button (disabled)");
                var ui = go.GetComponent<UIBase>();
                if (ui && ui.IsShow) parts.Add("open");
                if (parts.Count == 0) continue;
                var rect = go.transform as RectTransform;
                if (rect) parts.Add("at " + rect.anchoredPosition);
                lines.Add(Scenes.Path(go.transform) + ": " + string.Join(", ", parts));
            }
            // The phone's own screen: the scheduled notifications and the store page last opened.
            foreach (var n in Plugins.Notifications) lines.Add("notification " + n.Key + ": \"" + n.Value + "\"");
            if (Plugins.LastReviewPage != null) lines.Add("store page: " + Plugins.LastReviewPage);
            return lines;
        }
    }
}
