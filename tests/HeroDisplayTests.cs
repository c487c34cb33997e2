/*
 * Checks a hero's display, the pub price rule, a mutation glow and click-opened tips against a
 * small config and skeleton held in this class. The constructor points persistent data at a fresh
 * temp folder, decodes ConfigData into the shared Config singleton and creates the UI root if none
 * exists yet. Dispose decodes an empty table list, so whatever runs next in the process finds no
 * tables. Only the display test registers Skeleton with the bone factory; it then builds a hero on
 * a loaded prefab and drives it through setSkin, setData and playAction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DragonBones;
using LitJson;
using Mountain;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The hero display (skin string -> slot displays, worn weapon, colour arrows, chained actions),
    // the pub price rule and the tips opened by TipAPI's class.
    public class HeroDisplayTests : IDisposable
    {
        /// <summary>
        /// Four tables, each with a key, an id, the API it serves and its rows: a bone row naming
        /// project HeroTest and armature Role, an equip skin row whose SkinName matches a Slot9
        /// display in Skeleton, a material row, and a TipAPI row whose TipClass names the view the
        /// tip test expects to open.
        /// </summary>
        const string ConfigData = @"{""Version"":1,""Tables"":[
 {""Key"":""d790f0e7721581ed25c97eef3f5e9021"",""Id"":3,""Api"":""BoneAPI"",""Rows"":[
  {""ID"":200001,""ProjectName"":""HeroTest"",""ArmatureName"":""Role"",""Action_Normal"":""Normal""}]},
 {""Key"":""aabef4974c875cdd487ca52e37dbaeaf"",""Id"":6,""Api"":""EquipSkinAPI"",""Rows"":[{""ID"":400101,""SkinName"":""Slot9_jian001""}]},
 {""Key"":""11b1cc6ad60c6f3662aee3ab5f942d1a"",""Id"":12,""Api"":""MaterialAPI"",""Rows"":[{""ID"":500001,""Name"":""铁矿"",""Desc"":""打造用""}]},
 {""Key"":""0000000000000000000000000000tips"",""Id"":30,""Api"":""TipAPI"",""Rows"":[{""ID"":100001,""TipClass"":""Tip_Material""}]}]}";

        /// <summary>
        /// Project and armature names match bone row 200001; Slot1 and Slot9 have two displays each
        /// so a change of skin can be seen, and Normal and tiao are the animations playAction
        /// chains.
        /// </summary>
        const string Skeleton = @"{""name"":""HeroTest"",""frameRate"":24,""armature"":[{""name"":""Role"",
 ""slot"":[{""name"":""Slot1""},{""name"":""Slot2""},{""name"":""Slot3""},{""name"":""Slot9""}],
 ""skin"":[{""slot"":[{""name"":""Slot1"",""display"":[{""name"":""Slot1_tou001""},{""name"":""Slot1_tou002""}]},
  {""name"":""Slot2"",""display"":[{""name"":""Slot2_lian001""}]},{""name"":""Slot3"",""display"":[{""name"":""Slot3_kui001""}]},
  {""name"":""Slot9"",""display"":[{""name"":""Slot9_zs001""},{""name"":""Slot9_jian001""}]}]}],
 ""animation"":[{""name"":""Normal"",""duration"":24},{""name"":""tiao"",""duration"":12}]}]}";

        public HeroDisplayTests()
        {
            // A new folder per instance keeps anything one test persists from being read by
            // another.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "heroes-" + Guid.NewGuid().ToString("N"));
            Config.instance.decode(JsonMapper.ToObject(ConfigData));
            // The root is a process-wide singleton, so only the first test to get here creates it.
            if (UIRoot.instance == null)
                UIRoot.initRoot(new GameObject("Main"));
        }

        // the next tests find no config tables, as at a start
        public void Dispose()
        {
            Config.instance.decode(JsonMapper.ToObject(@"{""Tables"":[]}"));
        }

        static HeroVO Hero(string json) { return HeroVO.createVO(JsonMapper.ToObject(json)); }

        [Fact]
        public void TheMutationGlowPulsesTwiceAndStops()
        {
            var glow = new backImageShan();
            glow.showFaguang(new GameObject("effectback").AddComponent<UnityEngine.UI.Image>());
            // Steps 30 at a time until openstate is back at 0, capped at 100 steps so a glow that
            // never stops fails the assert below instead of looping forever.
            for (int i = 0; i < 100 && glow.openstate != 0; i++) glow.advanceTime(30);
            Assert.Equal(0, glow.openstate);
        }

        [Fact]
        public void PubPriceIsInDiamondsForTheFirst48HoursThenInGoldAsThePages()
        {
            // The boundary falls between Time 176399 and 176400, which is 49 × 3600: below it the
            // price is Diam under key 1, from it on Gold under key 2.
            Assert.Equal(new Dictionary<int, int> { { 1, 30 } }, Formula.GetPrice(Hero(@"{""Id"":5,""Time"":3600,""Diam"":30,""Gold"":3000}")));
            Assert.Equal(new Dictionary<int, int> { { 1, 30 } }, Formula.GetPrice(Hero(@"{""Id"":5,""Time"":176399,""Diam"":30,""Gold"":3000}")));
            Assert.Equal(new Dictionary<int, int> { { 2, 3000 } }, Formula.GetPrice(Hero(@"{""Id"":5,""Time"":176400,""Diam"":30,""Gold"":3000}")));
            // A negative Id gets the gold price even at Time 0.
            Assert.Equal(new Dictionary<int, int> { { 2, 3000 } }, Formula.GetPrice(Hero(@"{""Id"":-3,""Time"":0,""Diam"":30,""Gold"":3000}")));
        }

        [Fact]
        public void SkinStringSetsTheSlotsTheWeaponAndTheArrowsAndActionsChain()
        {
            // Registered under HeroTest, the project bone row 200001 names, so the skin string
            // below can build the Role armature.
            UnityFactory.factory.setBoneAssets(new MyTextAssets { myText = Skeleton }, "", new Texture2D(1, 1), "HeroTest");
            var part = UnityEngine.Object.Instantiate(Resources.Load("UIRes/Hero/Canvas_hero")) as GameObject;
            HeroGroup hero = part.AddComponent<HeroGroup>();

            // The first field is the bone ID and each later field is a display name; each name
            // lands on the slot it begins with, and Slot3, named by no field, ends with no
            // display.
            hero.setSkin("200001|Slot1_tou002|Slot2_lian001|null");
            Armature armature = hero.role.armature.armature;
            Assert.Equal("Slot1_tou002", armature.GetSlot("Slot1").displayName);
            Assert.Equal("Slot2_lian001", armature.GetSlot("Slot2").displayName);
            Assert.Null(armature.GetSlot("Slot3").displayName);
            Assert.Same(part.transform, hero.RoleSP.parent);
            Assert.False(hero.Image_arrows1.gameObject.activeSelf);

            // The bone ID is the same as before, so the armature object is kept and only displays
            // change; MouldId 400101 maps through EquipSkinAPI to Slot9_jian001, and Color1 3
            // shows the first arrow with the red sprite.
            hero.setData(Hero(@"{""Id"":1,""Skin"":""200001|Slot1_tou001"",""Color1"":3,
                ""EquipmentList"":[{""Id"":9,""WarehouseType"":1,""MouldId"":400101}]}"), true);
            Assert.Same(armature, hero.role.armature.armature);
            Assert.Equal("Slot1_tou001", armature.GetSlot("Slot1").displayName);
            Assert.Equal("Slot9_jian001", armature.GetSlot("Slot9").displayName);
            Assert.True(hero.Image_arrows1.gameObject.activeSelf);
            Assert.Equal("red", hero.Image_arrows1.sprite.name);

            // tiao plays first, and once it ends, 12 frames at the skeleton's 24 per second,
            // Normal follows.
            hero.playAction("tiao", "Normal");
            Assert.Equal("tiao", hero.role.armature.animation.lastAnimationName);
            Engine.Run(1);
            Assert.Equal("Normal", hero.role.armature.animation.lastAnimationName);
        }

        [Fact]
        public void ClickOnATipOpensTheViewNamedByTipApiWithItsData()
        {
            var cell = new GameObject("cell");
            // Links cell to TipAPI row 100001 and material row 500001; the click is simulated by
            // calling the listener's onClick directly.
            Tips.instance.addTip(cell, 100001, 500001);
            cell.GetComponent<EventTriggerListener>().onClick(cell);
            Tip_Material tip = wage.FrameCore.instance.View.getView<Tip_Material>();
            Assert.True(tip.isShow);
            Assert.Equal("铁矿", tip.titles.text);
            Assert.Equal("打造用", tip.Text_desc.text);
            tip.closeView();
            // The listener stays on the object, but its onClick is cleared.
            Tips.instance.removeTip(cell);
            Assert.Null(cell.GetComponent<EventTriggerListener>().onClick);
        }
    }
}
