/*
 * Drives the shop, common popup, weapon details, weapon sorting and Custom screen from the title
 * scene, then checks texts, button states and the saved GameData. Title's callback sets weapon
 * levels, pending pay checks or a price text before the screens are used. AnswerPaid decides
 * whether a pay check reports payment and is turned off again before asserting; pay-check grants
 * come only after ten minutes of run time, so those tests advance the clock past 600 seconds.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App.View;
using UnityGame.Core;
using Xunit;
using static UnityGame.Core.SaveManager;
using static UnityEngine.EngineHost;
using static UnityGame.Tests.Game;
using ST = UnityGame.App.View.WeaponDetails.ShowType;

namespace UnityGame.Tests
{
    public class ShopTests
    {
        static GameData S => SaveManager.Instance.Game;
        static GameController G => GameController.Instance;
        /// <summary>
        /// In reads the text under child n of the named UI; Show wraps the argument in PopupParam
        /// and also serves the layout test.
        /// </summary>
        static string In(string ui, string n) => Find(ui).FindEx(n).GetText().text;
        static void Eq<T>(T a, T b) => Assert.Equal(a, b);
        internal static Core.UI.UIBase Show(string n, object a) => UIManager.Instance.Show(n, new PopupParam { ArgmentObject = a });

        [Fact]
        public void CommonPopupShowsOneOrTwoButtonsAndCallsBack()
        {
            Title();
            var done = "";
            Show("CommonPopup", new CommonPopup.PopupParam { Text = "Hi" }).SetClose(() => done += "c");
            Eq("Hi", In("CommonPopup", "Text"));
            // A single popup has no decide button, a double one no close button.
            Assert.Null(Find("ButtonDecide"));
            Click("ButtonClose");
            Show("CommonPopup", new CommonPopup.PopupParam { Type = CommonPopup.PopupType.Double, TextId = "Text_Review1", Text = "x" }).SetDecide(() => done += "d");
            Assert.Null(Find("ButtonClose"));
            Frames();
            // After a frame the text of TextId replaces the plain Text given.
            Eq("Are you enjoying the game?", In("CommonPopup", "Text"));
            Eq("No", In("ButtonCancel", "Text"));
            Click("ButtonDecide");
            Eq("cd", done);
        }

        [Fact]
        public void PurchasePlaysDecideShowsInfoAndSetsDragThreshold()
        {
            Title();
            var es = UnityEngine.Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>();
            Assert.False(Get<AudioSource>("SoundManager").isPlaying);
            for (int i = 0; i < 2; i++)
            {
                Click("ButtonPurchase");
                // The shop raises the drag threshold to 50 and closing puts back 10, each time.
                Eq(50, es.pixelDragThreshold);
                Click("ButtonClose");
                Eq(10, es.pixelDragThreshold);
            }
            Assert.True(Get<AudioSource>("SoundManager").isPlaying);
            Click("ButtonPurchase");
            Eq("Shop", Text("Header"));
            Click("ButtonIntroduction");
            Eq("About the Gacha", Text("Title"));
            Click("ButtonNboSCTL");
            Eq("Legal Notice", Text("Title"));
        }

        [Fact]
        public void UnpaidItemWaitsForItsPriceFailsAndUnlocks()
        {
            Text price = null;
            Title(g => (price = Objects.First(o => o.name == "TextAmount").GetComponent<Text>()).text = "");
            Click("ButtonPurchase");
            var item = Get<Button>("PurchaseItem0");
            // With no price text yet the item cannot be bought.
            Assert.False(item.interactable);
            price.text = "$ 1.99 (tax incl.)";
            Frames();
            // A frame later the price is trimmed to $1.99 and the item takes the click.
            Eq("$1.99", price.text);
            Assert.True(Click(item));
            // While the purchase is pending, the close button refuses the click.
            Assert.False(Click(Get<Button>("ButtonClose")));
            Frames(3);
            Eq("The purchase did not go through.", In("CommonPopup", "Text"));
            Click("ButtonClose");
            // The failed purchase still leaves one pay check, for product 0.
            Eq(0, S.huaweiPayChecks.Single().productIndex);
        }

        [Fact]
        public void PaidItemsGrantTicketsOrTopLevelsOnce()
        {
            Title(g => g.WeaponList[1].Lv = 5);
            HuaweiPay.AnswerPaid = true;
            Click("ButtonPurchase");
            Click("PurchaseItem0");
            Frames();
            Click("PurchaseItem1");
            Frames(3);
            HuaweiPay.AnswerPaid = false;
            Eq(5ul, G.EquipList[0].WeaponParameter.Lv);
            // 601 s passes the ten-minute check; after reload the tickets stay 10, every weapon is
            // level 5 and no check or history remains, so nothing was granted twice.
            Run(601);
            Reload();
            Eq(10, S.GachaTicket);
            Assert.All(S.WeaponList, w => Eq(5ul, w.Lv));
            Assert.Empty(S.huaweiPayChecks.Concat(S.huaweiPayHistory));
        }

        [Fact]
        public void PayCheckerDropsOldIdsAndGrantsPaidOnesTenMinutesLater()
        {
            Func<string, int, HuaweiPayCheck> id = (s, d) => new HuaweiPayCheck { reqId = s, payTime = DateTime.Now.AddDays(d) };
            Title(g => g.huaweiPayChecks.AddRange(new[] { id("a", 0), id("b", -2) }));
            // Within five frames the two-day-old check b is dropped and today's a kept.
            Frames(5);
            Eq("a", S.huaweiPayChecks.Single().reqId);
            HuaweiPay.AnswerPaid = true;
            // At 590 s there is no ticket yet; by 605 s the paid check has granted 10 and is gone.
            Run(590);
            Eq(0, S.GachaTicket);
            Run(15);
            HuaweiPay.AnswerPaid = false;
            Eq(10, S.GachaTicket);
            Assert.Empty(S.huaweiPayChecks);
        }

        [Fact]
        public void WeaponDetailsEquipsAndRefreshesFromTheWeaponList()
        {
            Title(g => g.WeaponList[2].Lv = 4);
            Click("ButtonCustom");
            // Index 2 of WeaponList is weapon No 3, the Missile, so equipping it stores 3.
            Click("WeaponItem(Clone)");
            Eq("Missile\nMk3", In("WeaponDetails", "TextName"));
            Eq("4", Text("TextLv"));
            S.WeaponList[2].Lv = 6;
            G.ApplyWeaponList(2);
            Eq("6", Text("TextLv"));
            Click("ButtonEquipment");
            Eq(3, S.EquipWeaponNo[0]);
            Eq("Custom", Text("Header"));
        }

        [Theory]
        [InlineData(ST.Detail)]
        [InlineData(ST.GachaGet)]
        [InlineData(ST.GachaAcquired)]
        public void WeaponDetailsViewsAndLotteryCloseAfterSideContent(ST type)
        {
            Title();
            bool gacha = type != ST.Detail, got = type == ST.GachaAcquired;
            // Shown by itself there is no equip button; gacha views add Dummy and a Gacha Result
            // header, and the acquired one shows TextAcquired without the level image.
            var ui = Show("WeaponDetails", new WeaponDetails.WeaponDetailsParam { Parameter = G.WeaponList[2], ShowType = type, Parent = Find("Board").transform });
            Assert.Null(Find("ButtonEquipment"));
            Eq(gacha, Find("Dummy") != null);
            Eq(got, Get<Text>("TextAcquired").enabled);
            Eq(got, Find("ImageLv") == null);
            Eq(gacha ? "Gacha Result" : null, Find("Header")?.GetComponent<Text>().text);
            Click("ButtonClose");
            // After 0.2 s a plain details view has closed while gacha views are still up; by 0.35
            // s all have.
            Run(0.2f);
            Eq(gacha, ui.IsShow);
            Run(0.15f);
            Assert.False(ui.IsShow);
        }

        [Fact]
        public void SortButtonsOrderTheWeaponListAndMarkTheChosenOne()
        {
            Title(g => { g.WeaponList[1].Lv = 3; g.WeaponList[2].Lv = 2; });
            Click("ButtonCustom");
            Func<string> names = () => string.Concat(Find("WeaponContent").GetComponentsInChildren<Text>().Select(t => t.text[0]));
            // First letters of names: by level L (3), M (2), B; by rarity MLB.
            Eq("BLM", names());
            Click("SortLv");
            Eq("LMB", names());
            // The chosen sort button gets Blank1 and the other goes back to Blank0.
            Eq("Blank1", Get<Image>("SortLv").sprite.name);
            Click("SortRarity");
            Eq("MLB", names());
            Eq("Blank0", Get<Image>("SortLv").sprite.name);
        }

        [Fact]
        public void CustomTellsItsOpeningAndClosing()
        {
            Title();
            var seen = "";
            Get<Custom>("Custom").OnActivated().Subscribe(b => seen += b);
            Click("ButtonCustom");
            Click("ButtonClose");
            // OnActivated gives true on opening and false on closing.
            Eq("TrueFalse", seen);
        }
    }
}
