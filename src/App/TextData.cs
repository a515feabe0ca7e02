using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityGame.Utility;

namespace UnityGame.App
{
    /// <summary>
    /// The game's texts by id and the scenario texts by stage, round and id, read once from the
    /// tab-separated tables Resources/TextData ("id, text") and Resources/ScenarioData
    /// ("stageNo, round, id, line|line"); "\n" in a text is a line break, '#' starts a comment line.
    /// </summary>
    public static class TextData
    {
        static Dictionary<string, string> _Texts;
        static Dictionary<string, List<string>> _Scenarios;

        /// <summary>The font of the scene's FontAsset, null when the scene has none.</summary>
        public static Font Font
        {
            get
            {
                var asset = Object.FindObjectOfType<FontAsset>();
                return asset != null ? asset.Data : null;
            }
        }

        /// <summary>The text of the id; a missing id gives the id itself.</summary>
        public static string Get(string id)
        {
            Load();
            string text;
            return id != null && _Texts.TryGetValue(id, out text) ? text : id;
        }

        /// <summary>
        /// Param0: the lines of the scenario text, or null when there is none; Param1: an id
        /// unique per stage, round and id, e.g. "1_0_Start".
        /// </summary>
        public static Param2<List<string>, string> GetScenario(int stageNo, int round, string id)
        {
            Load();
            var key = string.Format("{0}_{1}_{2}", stageNo, round, id);
            List<string> lines;
            _Scenarios.TryGetValue(key, out lines);
            return new Param2<List<string>, string>(lines, key);
        }

        static void Load()
        {
            if (_Texts != null) return;
            _Texts = new Dictionary<string, string>();
            _Scenarios = new Dictionary<string, List<string>>();
            foreach (var cols in Rows("TextData").Where(c => c.Length >= 2))
            {
                _Texts[cols[0]] = cols[1];
            }
            foreach (var cols in Rows("ScenarioData").Where(c => c.Length >= 4))
            {
                _Scenarios[string.Format("{0}_{1}_{2}", cols[0], cols[1], cols[2])] = cols[3].Split('|').ToList();
            }
        }

        static IEnumerable<string[]> Rows(string name)
        {
            var asset = Resources.Load<TextAsset>(name);
            if (asset == null) return new string[0][];
            return asset.text.Split('\n')
                .Select(line => line.TrimEnd('\r'))
                .Where(line => line.Length > 0 && !line.StartsWith("#"))
                .Select(line => line.Replace("\\n", "\n").Split('\t'));
        }
    }
}
