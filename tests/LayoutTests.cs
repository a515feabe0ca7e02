/*
 * Starts the title at a given screen size and checks the scaler match, header, board, footer and
 * close-button places, the header text shrinking to fit, and the player held in view while the
 * background scrolls.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App.View;
using UnityGame.Core;
using Xunit;
using static UnityGame.Tests.Game;

namespace UnityGame.Tests
{
    public class LayoutTests
    {
        /// <summary>
        /// Last takes the newest object of that name, so a copy made later wins over an earlier
        /// one.
        /// </summary>
        static GameObject Any(string n) => EngineHost.Objects.Last(o => o.name == n);
        static RectTransform R(string n) => Any(n).GetRectTransform();

        /// <summary>
        /// The taller 1125x2436 screen switches the match to 0 with smaller header and board
        /// values; 1080x1440 keeps the 1080x1920 header and board but puts the footer at 0.
        /// </summary>
        [Theory]
        [InlineData(1080, 1920, 1, 800, 1600, 750, 850)]
        [InlineData(1125, 2436, 0, 668, 1366, 847.92f, 718)]
        [InlineData(1080, 1440, 1, 800, 1600, 0, 850)]
        public void LayoutFitsTheScreenShape(int w, int h, float match, float header, float board, float footer, float close)
        {
            Title(null, w, h);
            Assert.Equal(match, Any("CanvasHud").GetComponent<CanvasScaler>().matchWidthOrHeight);
            Assert.Equal(header, R("Header").anchoredPosition.y);
            Assert.Equal(board, R("Board").sizeDelta.y);
            Assert.Equal(footer, R("Footer").anchoredPosition.y, 2);
            Click("ButtonPurchase");
            ShopTests.Show("CommonPopup", new CommonPopup.PopupParam());
            Assert.Equal(close, Get<RectTransform>("ButtonClose").anchoredPosition.y);
            // The popup's own close button stays at 850 whatever the screen shape.
            Assert.Equal(850, Find("CommonPopup").FindEx("ButtonClose").GetRectTransform().anchoredPosition.y);
        }

        [Fact]
        public void HeaderGetsTheGameFontAndShrinksLongTexts()
        {
            Title();
            Click("ButtonPurchase");
            var text = Get<Text>("Header");
            Assert.Equal("GameFont", text.font.name);
            text.text = new string('x', 100);
            Frames();
            // With Text.preferredWidth at half the font size per character, 100 characters at size
            // 11 measure 550, the width the header gets.
            Assert.Equal(11, text.fontSize);
            Assert.Equal(550, R("Header").sizeDelta.x);
            Click("ButtonClose");
            Click("ButtonCustom");
            Assert.Equal(14, text.fontSize);
        }

        [Fact]
        public void PlayerStaysInTheViewAndTheBackgroundScrollsAndWraps()
        {
            Title();
            var player = Any("Player").transform;
            player.position = new Vector3(1, -9);
            Frames();
            // A y of -9 is pulled to -4.5, and below 9 is pulled to 4.5.
            Assert.Equal(new Vector3(1, -4.5f), player.position);
            player.position = new Vector3(1, 9);
            var mat = Any("Background").GetComponent<MeshRenderer>().material;
            var y = mat.GetTextureOffset("_MainTex").y;
            EngineHost.Run(1);
            Assert.Equal(new Vector3(1, 4.5f), player.position);
            // The offset climbs 0.1 per second; after 10.5 s it would be 1.05 and wraps to 0.05.
            Assert.Equal(y + 0.1f, mat.GetTextureOffset("_MainTex").y, 3);
            EngineHost.Run(9.5f);
            Assert.Equal(y + 0.05f, mat.GetTextureOffset("_MainTex").y, 3);
        }
    }
}
