/*
 * Checks battle playback built from a JSON report, the team blood bar and the flying-gold effects.
 * Playback builds a report of two teams, the given steps and a closing entry, then wraps it in a
 * View_BattlePlayStep whose View_Battle playtype picks the mode. Describe gives each step a short
 * label, so the planned steplist and the order Play observes can be checked against one expected
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using wage;
using Xunit;

namespace Tests
{
    // Battle playback as View_Battle drives it (the order of the steps and their grouping in the
    // second mode), the team blood bar, and the flying gold whose arrivals add up to the amount.
    public class BattleTests
    {
        // a step of the report by `src` that does nothing but act
        static string Step(int src)
        {
            // Only the first field varies, and it is the label Describe prints for a plain step.
            return "[" + src + ",1500,1,0,0,0,0,[],[],[],0,0,0,[],[],[],[],[],0,1]";
        }

        static View_BattlePlayStep Playback(int playtype, params int[] sources)
        {
            // The first team holds roles 1, 2 and 3 and the second holds 11 and 12, so sources 1–3
            // and 11–12 act for opposite sides; the trailing [101] closes the report.
            string report = "{\"Report\":[[1000,10,10,[[1,1,\"\",1,1,100001],[2,2,\"\",1,1,100001],[3,3,\"\",1,1,100001]],12],"
                + "[800,5,5,[[11,1,\"\",1,2,100001],[12,2,\"\",1,2,100001]],12],"
                + string.Join(",", sources.Select(Step)) + ",[101]]}";
            var vb = new View_Battle();
            vb.model.battleInfo = BattleInfo.createVO(JsonMapper.ToObject(report));
            vb.playtype = playtype;
            return new View_BattlePlayStep(vb, vb.model.battleInfo);
        }

        // what each played piece is: "move", "end", a source id, or the source ids of a group
        static string Describe(View_BattleStep s)
        {
            if (s is View_BattleStepRoleMove) return "move";
            if (s is View_BattleStepEnd) return "end";
            if (s is View_BattleStepGroup g) return "(" + string.Join(" ", g.steplist.Select(Describe)) + ")";
            return s.step.SourceID.ToString();
        }

        static List<string> Play(View_BattlePlayStep play)
        {
            var played = new List<string>();
            View_BattleStep last = null;
            play.play();
            for (int i = 0; i < 1000 && !play.isComplete; i++)
            {
                // A step is recorded once, when indexstep first points at it, however many ticks
                // it stays current; comparing references keeps the two equal 12 steps apart.
                if (play.indexstep != null && play.indexstep != last)
                    played.Add(Describe(last = play.indexstep));
                // At most 1000 ticks of 100 bound the loop, and the assertion after it fails if
                // playback has not finished by then.
                play.advanceTime(100);
            }
            Assert.True(play.isComplete);
            return played;
        }

        [Fact]
        public void FirstModePlaysRunInThenEveryStepInReportOrderThenTheEnd()
        {
            var play = Playback(1, 1, 2, 11, 12, 12, 3, 1);
            var expected = new[] { "move", "1", "2", "11", "12", "12", "3", "1", "end" };
            Assert.Equal(expected, play.steplist.Select(Describe));
            Assert.Equal(expected, Play(play));
        }

        [Fact]
        public void SecondModeGroupsConsecutiveStepsOfOneSideWithDistinctAttackers()
        {
            var play = Playback(2, 1, 2, 11, 12, 12, 3, 1);
            // 1 and 2 share a side and differ, so they merge, and so do 11 and 12; the second 12
            // repeats an attacker and starts a new group, which 3 ends by changing side; 3 and 1
            // then merge.
            var expected = new[] { "move", "(1 2)", "(11 12)", "12", "(3 1)", "end" };
            Assert.Equal(expected, play.steplist.Select(Describe));
            Assert.Equal(expected, Play(play));
        }

        [Fact]
        public void BloodBarShowsTheShareOfHpLeftAndTheTrailingBarFollows()
        {
            var go = (GameObject)Object.Instantiate(Resources.Load("UIRes/Battle/Canvas_BloodBar1"));
            View_BloodBar bar = go.AddComponent<View_BloodBar>();
            bar.formatData(1080, 1080);
            Assert.Equal(1f, bar.Image_blood.fillAmount);
            bar.UpdataBlood(270);
            // 270 of 1080 is a quarter, so the front bar drops at once while the trailing bar
            // still shows the old share.
            Assert.Equal(0.25f, bar.Image_blood.fillAmount);
            Assert.Equal(1f, bar.Image_blood2.fillAmount);
            Engine.Run(1f);
            // After one second of frames the trailing bar has caught up, within three decimal
            // places.
            Assert.Equal(0.25f, bar.Image_blood2.fillAmount, 3);
            bar.UpdataBlood(0);
            Assert.Equal(0f, bar.Image_blood.fillAmount);
            bar.formatData(500, 400);
            Assert.Equal(1f, bar.Image_blood.fillAmount);
        }

        [Fact]
        public void FlyingGoldArrivesInPartsThatAddUpToTheAmount()
        {
            // the top menu's call (View_MenuTop.cs:56) and the home purse's (View_Main_Home.cs:142)
            var top = new List<int>();
            EffectManager.getInstance().CreateEffect<MoveType2>(1234, 10, 30, 170.0, -181, 5, -9, 500, 300, false, false, top.Add, null, "UIRes/Effect/HomeGold");
            var home = new List<int>();
            EffectManager.getInstance().CreateEffect<MoveType1>(7, 10, 3, 172, -58, 130, -172, 500, 500, true, true, home.Add, null, "UIRes/Effect/HomeGold");
            // After 0.2 seconds not all of 1234 has arrived, so the amount comes in parts over
            // time.
            Engine.Run(0.2f);
            Assert.True(top.Sum() < 1234);
            Engine.Run(1.5f);
            // By 1.7 seconds in all, ten non-negative parts add up to exactly 1234, and the home
            // effect's 7 arrives in two parts.
            Assert.Equal(10, top.Count);
            Assert.Equal(1234, top.Sum());
            Assert.All(top, v => Assert.True(v >= 0));
            Assert.Equal(2, home.Count);
            Assert.Equal(7, home.Sum());
        }
    }
}
