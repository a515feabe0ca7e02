/*
 * Keeps pending purchase request IDs in the save data and, while any are pending, re-checks them
 * on a timer. Update calls the delegate that ChangeState swaps. In Running, runningUpdate counts
 * up to the interval, skips requests already in the payment history, and sends the first unknown
 * one to HuaweiPay.PayDetail. The CheckPay coroutine then waits for each result, grants purchases
 * not yet granted, and collects resolved IDs into removeList. It purges both saved lists at the
 * end of the pass.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using UnityGame.Core;
using System.Linq;

namespace UnityGame.App
{
    public class HuaweiPayChecker : MonoBehaviour
    {
        #region Variable
        /// <summary>
        /// ChangeState has no case for Checking, so the delegate stays on runningUpdate, which
        /// returns early instead of timing.
        /// </summary>
        enum HuaweiPayCheckerState
        {
            Idle,
            Running,
            Checking,
        }

        HuaweiPayCheckerState m_state = HuaweiPayCheckerState.Idle;

        [SerializeField]
        DataGacha _DataGacha;

        /// <summary>
        /// Compared against summed Time.deltaTime; at a steady 60 fps that is about 36000 frames.
        /// </summary>
        float m_CheckInterval = 600; //10分間
        /// <summary>
        /// Seconds counted toward the next pass; reset to 0 on entering Idle and when a pass
        /// starts, but not on entering Running.
        /// </summary>
        float m_CheckIntervalCurrent = 0;
        /// <summary>
        /// CheckPay polls this; a new instance is made for each PayDetail query so flags from the
        /// previous request do not carry over.
        /// </summary>
        PayCheckListenerCallBack m_PayCheckListenerCallBack;
        List<SaveManager.HuaweiPayCheck> m_HuaweiPayChecks;
        int m_CheckIndex = 0;


        /// <summary>
        /// Request IDs to drop at the end of a pass: ones found in history, confirmed ones, and
        /// failed ones past their deadline.
        /// </summary>
        List<string> removeList;

        UnityAction update;

        /// <summary>
        /// Set by the first instance to run Start; later instances destroy their GameObject.
        /// </summary>
        public static HuaweiPayChecker m_instance { get; private set; }
        #endregion

        #region PrivateMethod
        void ChangeState(HuaweiPayCheckerState state)
        {
            m_state = state;
            switch (m_state)
            {
                case HuaweiPayCheckerState.Idle:
                    update = idleUpdate;
                    m_CheckIntervalCurrent = 0;
                    break;
                case HuaweiPayCheckerState.Running:
                    update = runningUpdate;
                    break;
            }
        }
        #endregion

        #region PublicMethod
        /// <summary>
        /// Saves at once so the request survives a restart, then switches to Running; from Idle the
        /// timer is 0, so the first check comes a full interval later.
        /// </summary>
        public void AddReqID(string reqId, int productIndex)
        {

            var save = SaveManager.Instance;
            save.Game.huaweiPayChecks.Add(new SaveManager.HuaweiPayCheck {
                reqId = reqId,
                productIndex = productIndex,
                payTime = DateTime.Now
            });
            save.Save();
            ChangeState(HuaweiPayCheckerState.Running);
            UnityEngine.Debug.Log("add checkList count=" + save.Game.huaweiPayChecks.Count);
        }

        /// <summary>
        /// isCheck sets isChecked, which CheckHistoryPay reads and which gets the entry purged at
        /// the end of the next pass.
        /// </summary>
        public void AddFinReqID (string reqId,int productIndex,bool isCheck = false)
        {
            var save = SaveManager.Instance;
            save.Game.huaweiPayHistory.Add(new SaveManager.HuaweiPayCheck
            {
                reqId = reqId,
                productIndex = productIndex,
                payTime = DateTime.Now,
                isChecked = isCheck
            });
            save.Save();
        }

        /// <summary>
        /// Marks only the first history entry with a matching reqId; does nothing if none matches,
        /// and does not save.
        /// </summary>
        public void SetHistoryChecked(string reqId)
        {
            var save = SaveManager.Instance;
            List<SaveManager.HuaweiPayCheck> huaweiPayHistory = save.Game.huaweiPayHistory;
            for (int i = 0; i < huaweiPayHistory.Count; i ++)
            {
                if (huaweiPayHistory[i].reqId.Equals(reqId))
                {
                    huaweiPayHistory[i].isChecked = true;
                    return;
                }
            }
        }
        #endregion

        #region UpdateMethod
        void runningUpdate()
        {    
            // Guard needed because entering Checking leaves this method as the update delegate.
            if(m_state == HuaweiPayCheckerState.Checking)
            { 
                return;
            }

            m_CheckIntervalCurrent += Time.deltaTime;
            if(m_CheckIntervalCurrent >= m_CheckInterval)
            {
                Debug.Log("Start check pay detail");
                m_CheckIntervalCurrent = 0;
                var save = SaveManager.Instance;
                m_HuaweiPayChecks = save.Game.huaweiPayChecks;

                if (m_HuaweiPayChecks == null || m_HuaweiPayChecks.Count == 0)
                {
                    ChangeState(HuaweiPayCheckerState.Idle);
                    return; 
                }


                // Set before the skip loop so later frames stop at the guard above while CheckPay
                // runs.
                ChangeState(HuaweiPayCheckerState.Checking);

                //Check List　チェック
                m_PayCheckListenerCallBack = new PayCheckListenerCallBack();
                m_CheckIndex = 0;
                removeList = new List<string>();

                string reqID = m_HuaweiPayChecks[m_CheckIndex].reqId;

                // Skips leading requests already in history, marking them checked and queuing
                // their removal. Example: pending A, B, C with only A in history gives removeList
                // [A] and m_CheckIndex 1.
                while (m_CheckIndex < m_HuaweiPayChecks.Count)
                {
                    reqID = m_HuaweiPayChecks[m_CheckIndex].reqId;
                    if (CheckHistory(reqID))
                    {
                        SetHistoryChecked(reqID);
                        removeList.Add(reqID);
                        m_CheckIndex++;
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                
                // Only one PayDetail query starts here; CheckPay issues the rest one at a time.
                if(m_CheckIndex < m_HuaweiPayChecks.Count)
                {
                    HuaweiPay.PayDetail(m_HuaweiPayChecks[m_CheckIndex].reqId, m_PayCheckListenerCallBack);
                    StartCoroutine(CheckPay());
                }
                else
                {
                    // Every pending request was in history, so the purge and save happen without
                    // any query.
                    save.Game.huaweiPayHistory.RemoveAll(x => x.isChecked == true);
                    save.Game.huaweiPayChecks.RemoveAll(x => removeList.Contains(x.reqId));
                    save.Save();
                    UnityEngine.Debug.Log("Pay History  count= "+ save.Game.huaweiPayHistory.Count);
                    Debug.Log("End check pay detail");
                    ChangeState(HuaweiPayCheckerState.Idle);
                }

            }
        }


        /// <summary>
        /// True when any history entry has the reqId, whatever its isChecked value; callers keep
        /// m_CheckIndex on reqID for the log.
        /// </summary>
        bool CheckHistory(string reqID)
        {
            var save = SaveManager.Instance;
            List<SaveManager.HuaweiPayCheck> huaweiPayHistory = save.Game.huaweiPayHistory;
            for (int i = 0; i < huaweiPayHistory.Count; i++)
            {
                if (huaweiPayHistory[i].reqId.Equals(reqID))
                {
                    UnityEngine.Debug.Log("Check Pay skip, ID = "+m_HuaweiPayChecks[m_CheckIndex].reqId);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns isChecked of the first matching history entry, or false when none matches.
        /// </summary>
        bool CheckHistoryPay(string reqID)
        {
            var save = SaveManager.Instance;
            List<SaveManager.HuaweiPayCheck> huaweiPayHistory = save.Game.huaweiPayHistory;
            for (int i = 0; i < huaweiPayHistory.Count; i++)
            {
                if (huaweiPayHistory[i].reqId.Equals(reqID))
                {
                    return huaweiPayHistory[i].isChecked;
                }
            }

            return false;
        }

        /// <summary>
        /// Each loop round handles the request at m_CheckIndex, then skips history entries and
        /// starts the next query.
        /// </summary>
        IEnumerator CheckPay()
        {
            while(m_CheckIndex < m_HuaweiPayChecks.Count)
            {
                // Polls once per frame until the current PayDetail callback reports finished.
                while (!m_PayCheckListenerCallBack.isFinish)
                {
                    yield return null;
                }
                if(!m_PayCheckListenerCallBack.isError)
                {
                    // Grants only when history does not already show the request as granted;
                    // SetHistoryChecked changes nothing if it has no history entry.
                    if(!CheckHistoryPay(m_HuaweiPayChecks[m_CheckIndex].reqId))
                    {
                        UnityEngine.Debug.Log("CompleteCheck reqId = "+ m_HuaweiPayChecks[m_CheckIndex].reqId);
                        CompleteCheck(m_HuaweiPayChecks[m_CheckIndex].productIndex);
                        SetHistoryChecked(m_HuaweiPayChecks[m_CheckIndex].reqId);
                    }
  

                    removeList.Add(m_HuaweiPayChecks[m_CheckIndex].reqId);
                }
                else
                {
                    UnityEngine.Debug.Log("Pay detail Check failed reqId = " + m_HuaweiPayChecks[m_CheckIndex].reqId);
                    // A failed query keeps the request for retry until 24 hours after payTime;
                    // paid at 10:00, a failure at 09:59 next day keeps it, one at 10:01 drops it.
                    var deadLineDate = m_HuaweiPayChecks[m_CheckIndex].payTime.AddDays(1);
                    if (DateTime.Compare(System.DateTime.Now, deadLineDate) > 0)
                    {
                        removeList.Add(m_HuaweiPayChecks[m_CheckIndex].reqId);
                    }
                }
                m_CheckIndex++;
                if (m_CheckIndex < m_HuaweiPayChecks.Count)
                {
                    string reqID = m_HuaweiPayChecks[m_CheckIndex].reqId;
                    
                    // Same skip as in runningUpdate, but skipped history entries are not marked
                    // checked here.
                    while (m_CheckIndex < m_HuaweiPayChecks.Count)
                    {
                        reqID = m_HuaweiPayChecks[m_CheckIndex].reqId;
                        if (CheckHistory(reqID))
                        {
                            removeList.Add(reqID);
                            m_CheckIndex++;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                if (m_CheckIndex < m_HuaweiPayChecks.Count)
                {
                    UnityEngine.Debug.Log("m_CheckIndex=" + m_CheckIndex);

                    m_PayCheckListenerCallBack = new PayCheckListenerCallBack();
 
                    HuaweiPay.PayDetail(m_HuaweiPayChecks[m_CheckIndex].reqId, m_PayCheckListenerCallBack);
                }
                yield return null;
            }

            var save = SaveManager.Instance;

            if (removeList.Count > 0)
            {
                save.Game.huaweiPayHistory.RemoveAll(x => x.isChecked == true);
                save.Game.huaweiPayChecks.RemoveAll(x => removeList.Contains(x.reqId));
                save.Save();
            }
            m_HuaweiPayChecks = save.Game.huaweiPayChecks;
            if (m_HuaweiPayChecks == null || m_HuaweiPayChecks.Count == 0)
            {
                Debug.Log("End check pay detail -- Finished");
                ChangeState(HuaweiPayCheckerState.Idle);
            }

            else
            {
                Debug.Log("End check pay detail -- Waiting retry");
                // Back to Running with the timer still 0 from the pass start, so the retry waits a
                // full interval.
                ChangeState(HuaweiPayCheckerState.Running);
            }

        }
        void idleUpdate()
        {
        }
        #endregion

        void Start()
        {
            if (m_instance == null)
            {
                m_instance = this;
            }
            else
            {
                Destroy(this.gameObject);
            }

            var save = SaveManager.Instance;

            var checkList = save.Game.huaweiPayChecks;
            UnityEngine.Debug.Log("start checkList count=" + checkList.Count);

            if (checkList != null && checkList.Count > 0)
            {
                // Timer preset to the full interval so the first Running frame starts a pass at
                // once.
                m_CheckIntervalCurrent = m_CheckInterval;
                ChangeState(HuaweiPayCheckerState.Running);
            }
        }

        void Update()
        {
            if(null == update)
            {
                return;
            }
            update();
        }

        /// <summary>
        /// Grants the entry at index in _DataGacha.PurchaseList, the productIndex stored with the
        /// request, then saves.
        /// </summary>
        void CompleteCheck(int index)
        {
            Debug.Log("Check pay detail success");
            PurchaseData item = _DataGacha.PurchaseList[index];
            string purchaseMessage = string.Empty;
            switch (item.Type)
            {
                case PurchaseItemType.GachaTicket:
                    UIManager.Instance.AddGachaTicket(item.Num);
                    UIManager.Instance.SendEvent(UIEvent.ShowGacha);
        
                    purchaseMessage = TextData.Get("Text_Purchase_Popup_GachaTicket");
                    purchaseMessage = purchaseMessage.Replace("{ticketname}", TextData.Get("Text_Gacha_Ticket"));
                    purchaseMessage = purchaseMessage.Replace("{num}", item.Num.ToString());
                    purchaseMessage = purchaseMessage.Replace("{unit}", TextData.Get("Text_Gacha_Ticket_Unit"));
                    
                    break;
                case PurchaseItemType.EnhancementAll:
                    purchaseMessage=TextData.Get("Text_Purchase_Popup_EnhancementAll");
                    SetWeaponLvMax();
                    break;
            }
            SaveManager.Instance.Save();
        }

        void SetWeaponLvMax()
        {
            var save = SaveManager.Instance;
            GameController game = UnityGame.Core.Singleton<GameController>.Instance;
            var weaponList = save.Game.WeaponList;
            // Every weapon is raised to the highest current level; levels 3, 7 and 5 all become 7.
            var wpnLvAll = weaponList.Max(x => x.Lv);
            weaponList.ForEach(x => { x.Lv = wpnLvAll; });
            game.ApplyWeaponList(-1);
            // IndexOf returns the first slot holding that weapon number, so that is the slot
            // passed to ApplyEquip.
            save.Game.EquipWeaponNo.ForEach(x =>
            {
                game.ApplyEquip(save.Game.EquipWeaponNo.IndexOf(x), x);
            });

        }
    }
}
