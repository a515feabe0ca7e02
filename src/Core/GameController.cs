/*
 * Holds the game's shared state as streams. Components send status, events, score, coins, gauges
 * and the weapon list through the Send methods and subscribe to the matching Stream properties. On
 * Start it builds WeaponList from the saved weapons and restores the equipped slots. It then hooks
 * Retry to resend Init and GameOver to count the play and keep the best score, and sends Init a
 * frame later. Weapon parameters are the saved level times the values of the matching WeaponData
 * asset. EquipList entries point into WeaponList and are looked up again whenever it is rebuilt.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityGame.App;
using UnityGame.App.View;

namespace UnityGame.Core
{
    /// <summary>
    /// The game's hub: status, events and the play's values as streams, and the weapon list built
    /// from the saved levels and the weapon assets.
    /// </summary>
    public class GameController : Singleton<GameController>
    {
        #region Stream
        /// <summary>
        /// Plain Subjects keep no last value: a subscriber only gets what is sent after it
        /// subscribes.
        /// </summary>
        private Subject<GameStatus> _StreamStatus = new Subject<GameStatus>();
        private Subject<GameEvent> _StreamEvent = new Subject<GameEvent>();
        private Subject<CustomInteger> _StreamScore = new Subject<CustomInteger>();
        private Subject<CustomInteger> _StreamCoin = new Subject<CustomInteger>();
        private Subject<CustomInteger> _StreamTotalCoin = new Subject<CustomInteger>();
        private Subject<int> _StreamStageIndex = new Subject<int>();
        private Subject<float> _StreamWeaponGauge = new Subject<float>();
        private Subject<float> _StreamBossVitality = new Subject<float>();
        private Subject<PhaseGauge.Data> _StreamPhaseGauge = new Subject<PhaseGauge.Data>();
        private Subject<List<WeaponParameter>> _StreamWeaponList = new Subject<List<WeaponParameter>>();

        public IObservable<GameStatus> StreamStatus => _StreamStatus;
        public IObservable<GameEvent> StreamEvent => _StreamEvent;
        public IObservable<CustomInteger> StreamScore => _StreamScore;
        public IObservable<CustomInteger> StreamCoin => _StreamCoin;
        public IObservable<CustomInteger> StreamTotalCoin => _StreamTotalCoin;
        public IObservable<int> StreamStageIndex => _StreamStageIndex;
        public IObservable<float> StreamWeaponGauge => _StreamWeaponGauge;
        public IObservable<float> StreamBossVitality => _StreamBossVitality;
        public IObservable<PhaseGauge.Data> StreamPhaseGauge => _StreamPhaseGauge;
        public IObservable<List<WeaponParameter>> StreamWeaponList => _StreamWeaponList;
        #endregion

        [SerializeField]
        private List<WeaponData> _WeaponData = new List<WeaponData>();

        /// <summary>
        /// These hold the last values passed to SendScore and SendCoin, and stay null until the
        /// first send.
        /// </summary>
        private CustomInteger _Score;
        private CustomInteger _Coin;

        /// <summary>
        /// A full rebuild replaces this with a new list, so a reference kept from before goes
        /// stale.
        /// </summary>
        public List<WeaponParameter> WeaponList { get; private set; } = new List<WeaponParameter>();
        public List<EquipData> EquipList { get; private set; } = new List<EquipData>();

        /// <summary>The coins of the current play.</summary>
        public CustomInteger GetPresentCoin => _Coin ?? new CustomInteger(0);

        /// <summary>
        /// SaveManager reads this to give a new game every weapon at Lv 1.
        /// </summary>
        internal List<WeaponData> WeaponDataList => _WeaponData;

        void Start()
        {
            // This must run before ApplyEquip, which looks weapons up in WeaponList.
            ApplyWeaponList();
            var equip = SaveManager.Instance.Game.EquipWeaponNo;
            for (int i = 0; i < equip.Count; i++) ApplyEquip(i, equip[i]);

            // Init waits a frame so every component of the scene (and the scenes loaded from
            // their Start) has started and subscribed.
            _StreamStatus.Where(s => s == GameStatus.Retry).Subscribe(_ => SendInit());
            _StreamStatus.Where(s => s == GameStatus.GameOver).Subscribe(_ => CountPlay());
            SendInit();
        }

        /// <summary>
        /// Each call schedules one Init a frame later, so a Retry sends Init on the next frame, not
        /// at once.
        /// </summary>
        void SendInit() => Observable.ReturnUnit().DelayFrame(1).Subscribe(_ => SendStatus(GameStatus.Init));

        void CountPlay()
        {
            var save = SaveManager.Instance;
            save.Game.PlayCount++;
            // Only a higher score replaces the best; with no score sent yet, the play is still
            // counted but the best is kept.
            if (_Score != null && _Score.Value > save.Game.Score.Value)
            {
                save.Game.Score = _Score;
            }
            save.Save();
        }

        #region Send
        public void SendStatus(GameStatus status) { _StreamStatus.OnNext(status); }
        public void SendEvent(GameEvent e) { _StreamEvent.OnNext(e); }
        /// <summary>
        /// Sending also stores the value, which CountPlay and GetPresentCoin read later.
        /// </summary>
        public void SendScore(CustomInteger score) { _Score = score; _StreamScore.OnNext(score); }
        public void SendCoin(CustomInteger coin) { _Coin = coin; _StreamCoin.OnNext(coin); }
        public void SendTotalCoin(CustomInteger coin) { _StreamTotalCoin.OnNext(coin); }
        public void SendStageIndex(int index) { _StreamStageIndex.OnNext(index); }
        public void SendWeaponGauge(float v) { _StreamWeaponGauge.OnNext(v); }
        public void SendBossVitality(float v) { _StreamBossVitality.OnNext(v); }
        public void SendPhaseGauge(PhaseGauge.Data data) { _StreamPhaseGauge.OnNext(data); }
        #endregion

        #region Weapon
        /// <summary>
        /// Rebuilds the parameters of the saved weapon at index (-1: all) and publishes the list.
        /// </summary>
        public void ApplyWeaponList(int index = -1)
        {
            var game = SaveManager.Instance.Game;
            var saved = game.WeaponList;
            // A full rebuild also happens when the saved list has changed length, e.g. after a
            // weapon was added, since index would then not line up.
            if (index < 0 || WeaponList.Count != saved.Count)
            {
                WeaponList = saved.Select(x => CreateParameter(x)).ToList();
            }
            else
            {
                WeaponList[index] = CreateParameter(saved[index]);
            }
            // Entries rebuilt by CreateParameter are new objects, so each slot's WeaponParameter
            // is looked up again by its saved weapon number.
            EquipList.ForEach(e => e.WeaponParameter = FindWeapon(game.EquipWeaponNo[e.Slot]));
            _StreamWeaponList.OnNext(WeaponList);
        }

        /// <summary>
        /// Puts the weapon into the equipment slot, in the save and in EquipList.
        /// </summary>
        public void ApplyEquip(int slot, int weaponNo)
        {
            // Missing slots are filled with weaponNo, e.g. slot 2 on an empty list adds it three
            // times.
            var equip = SaveManager.Instance.Game.EquipWeaponNo;
            while (equip.Count <= slot) equip.Add(weaponNo);
            // Written only when it changes: callers may be iterating this list.
            if (equip[slot] != weaponNo) equip[slot] = weaponNo;

            var data = EquipList.FirstOrDefault(e => e.Slot == slot);
            if (data == null)
            {
                data = new EquipData { Slot = slot };
                EquipList.Add(data);
            }
            // This is null when no weapon in WeaponList has that number.
            data.WeaponParameter = FindWeapon(weaponNo);
        }

        /// <summary>
        /// Matches on WeaponData.No, not on the position in the list.
        /// </summary>
        WeaponParameter FindWeapon(int no) => WeaponList.FirstOrDefault(w => w.Weapon.No == no);

        WeaponParameter CreateParameter(SaveManager.WeaponSaveData save)
        {
            // First throws when no WeaponData asset has the saved number.
            var data = _WeaponData.First(x => x.No == save.No);
            double lv = save.Lv;
            // Values scale linearly with Lv: with Damage 10, Cost 5, Lv 3 and 2 shots per second,
            // Damage is 30, NextDamage 40, NextCost 15 and Dps 60.
            double damage = data.Damage * lv;
            return new WeaponParameter
            {
                Lv = save.Lv,
                Weapon = data,
                Shell = data.Shell,
                Orbit = data.Orbit,
                Special = data.SpecialData,
                SpShell = data.SpShell,
                Name1 = data.Name1,
                Name2 = data.Name2,
                Damage = new CustomInteger(damage),
                NextDamage = new CustomInteger(data.Damage * (lv + 1)),
                NextCost = new CustomInteger(data.Cost * lv),
                Dps = new CustomInteger(damage * data.Orbit.ShotsPerSec),
                SpDamage = new CustomInteger(damage * data.SpecialData.DamageRate),
            };
        }
        #endregion
    }
}
