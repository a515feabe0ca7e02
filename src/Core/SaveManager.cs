/*
 * Keeps one static SaveData in memory. The first access of Game or Config reads save.xml with
 * XmlSerializer, or makes a new game when the file is absent, and later accesses return the same
 * object. Changes are made directly on Game and Config and reach the file only when Save
 * serializes the whole object, replacing the file. A new game gets a fresh Guid and, when a
 * GameController exists, every weapon asset at Lv 1 with the first one equipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityGame.App;

namespace UnityGame.Core
{
    /// <summary>
    /// The saved game and settings, read from save.xml on first use (a new game when there is no
    /// file) and written back by Save.
    /// </summary>
    public class SaveManager : Singleton<SaveManager>
    {
        #region Data
        public class GameData
        {
            /// <summary>
            /// Fields absent from an older file keep these initial values, since XmlSerializer
            /// constructs the object before reading it.
            /// </summary>
            public ScenarioFlagData ScenarioFlag = new ScenarioFlagData();
            public int ProgressRound;
            public int ProgressStageNo = 1;
            public int ProgressPhaseNo = 1;
            public int PlayCount;
            public int Rank;
            /// <summary>The best score.</summary>
            public CustomInteger Score = new CustomInteger(0);
            public string Guid;
            public int GachaTicket;
            public List<WeaponSaveData> WeaponList = new List<WeaponSaveData>();
            public List<int> EquipWeaponNo = new List<int>();
            public List<HuaweiPayCheck> huaweiPayChecks = new List<HuaweiPayCheck>();
            public List<HuaweiPayCheck> huaweiPayHistory = new List<HuaweiPayCheck>();
        }

        public class ScenarioFlagData
        {
            public int EventNo = 1;
            public int PhaseNo = 1;
            public int Round;
            public int StageNo = 1;
            public List<string> TextId = new List<string>();
        }

        public class WeaponSaveData
        {
            public int No;
            /// <summary>
            /// Lv is a ulong, and GameController converts it to double to compute damage and cost.
            /// </summary>
            public ulong Lv;
        }

        public class HuaweiPayCheck
        {
            public string reqId;
            public int productIndex;
            public DateTime payTime;
            public bool isChecked;
        }

        public class ConfigData
        {
            public bool IsReview;
        }

        /// <summary>The file's root.</summary>
        public class SaveData
        {
            public GameData Game;
            public ConfigData Config;
        }
        #endregion

        /// <summary>
        /// Static, so it outlives the component and is shared by every SaveManager.
        /// </summary>
        private static SaveData _Data;

        private static string FilePath { get { return Utility.Utility.GetPath("save.xml"); } }

        public GameData Game { get { return Load().Game; } }
        public ConfigData Config { get { return Load().Config; } }

        /// <summary>
        /// Drops the loaded data, so the next access reads the file again.
        /// </summary>
        public static void Reload() { _Data = null; }

        public void Save()
        {
            var path = FilePath;
            // Creates the folder on the first save and has no effect when it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // FileMode.Create truncates an existing file before writing.
            using (var stream = new FileStream(path, FileMode.Create))
            {
                new XmlSerializer(typeof(SaveData)).Serialize(stream, Load());
            }
        }

        private static SaveData Load()
        {
            if (_Data != null) return _Data;
            if (File.Exists(FilePath))
            {
                using (var stream = new FileStream(FilePath, FileMode.Open))
                {
                    _Data = (SaveData)new XmlSerializer(typeof(SaveData)).Deserialize(stream);
                }
            }
            else
            {
                _Data = new SaveData { Game = NewGame() };
            }
            // A file without Config still gets one, so Config is never null after Load.
            _Data.Config = _Data.Config ?? new ConfigData();
            return _Data;
        }

        private static GameData NewGame()
        {
            var game = new GameData { Guid = System.Guid.NewGuid().ToString() };
            var controller = GameController.Instance;
            // Unity's bool conversion is false for a destroyed or absent controller, and in that
            // case the weapon lists stay empty.
            if (controller)
            {
                game.WeaponList = controller.WeaponDataList.Select(x => new WeaponSaveData { No = x.No, Lv = 1 }).ToList();
                // Take(1) leaves EquipWeaponNo empty when there are no weapon assets.
                game.EquipWeaponNo = game.WeaponList.Take(1).Select(x => x.No).ToList();
            }
            return game;
        }
    }
}
