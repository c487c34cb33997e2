/*
 * Holds the client's game state shared across views: user data, hero, equipment, market and
 * adventure lists, timers, and flags for new items. timeRun is called each tick and moves all
 * timers forward by one step. It fires "UpHeroList" or "UpFriendHeroList" when a hero's MatingTime
 * reaches zero, and calls server request "9001" when an eligible adventure's EventTime falls below
 * 0.2.
 */
using LitJson;
using System.Collections.Generic;
using wage;

public class ModelData : modelBase
{
    public UserVO user = new UserVO();
    public List<HeroVO> heroList = new List<HeroVO>();
    public List<HeroVO> pubHerolist = new List<HeroVO>();
    public List<TrainHeroVO> trainherolist = new List<TrainHeroVO>();
    public List<FriendVO> Friendlist = new List<FriendVO>();   
    public List<HeroVO> FriendHerolist = new List<HeroVO>();
    public List<HeroVO> heroMentorList = new List<HeroVO>();
    public List<HeroVO> heroDiscipleList = new List<HeroVO>();
    public List<TrainHeroVO> marketHeroList = new List<TrainHeroVO>();
    public List<TrainHeroVO> marketEquipList = new List<TrainHeroVO>();
    public List<EquipmentVO> EquipmentList = new List<EquipmentVO>();
    public List<MaterialVO> MaterialList = new List<MaterialVO>();
    public List<ForgescrollVO> fslist = new List<ForgescrollVO>();
    public List<MsgCenterVO> MsgCenterList = new List<MsgCenterVO>();
    public List<AdvenVO> advenList = new List<AdvenVO>();
    public List<AdvenEventVO> advenEventList = new List<AdvenEventVO>();
    public List<RewardVO> rewardList = new List<RewardVO>();
    /// <summary>
    /// Starts at 1.
    /// </summary>
    public float maxEventTime = 1;
    public string rewardMsg = string.Empty;
    public string rewardTitle = string.Empty;


    public int pubTime = 0;
    public int pubFreeTime = 0;
    /// <summary>
    /// Named after server message 3002; it is set elsewhere.
    /// </summary>
    public int _3002Msg = 0;
    public int _3002Discount = 0;
    public bool NewMail = false;
    public int eventTime = 0;
    

    public AdvenEventVO advenVO;
    public AdvenInfoVO advenInfo;
    public int TrainGold = 0;
    public int TrainDiam = 0;

    public int ForgeTime = 0;
    public EquipmentVO ForgeEquip;

    public BattleInfo battleInfo;
    public JsonData battleJsonData;

    public int FromatHeroType = 1;
    public ScienceVO science;


    public HeroVO previewHero;
    public HeroVO newTrainHero;

    public HeroVO pubindexHerovo;
    public HeroVO HeroindexVO;
    public TrainHeroVO MarketNodeVO;
    public FriendVO FriendVO;
    public EquipmentVO EquipVO;
    // newIcon 标识，
    public bool pubnewHero = false;
    public bool heronewHero = false;
    public bool marketnewHero = false;
    public bool marketnewEquip = false;
    public bool newFriend = false;
    public bool newFriendHero = false;
    public bool newMsg = false; 

    /// <summary>
    /// One call moves every timer forward by one step.
    /// </summary>
    public override void timeRun()
    {
        foreach (var vo in pubHerolist)
        {
            // Pub heroes count Time up and DropTime down each tick, with no bounds.
            vo.Time++;
            vo.DropTime--;
        }

        // These three counters stop at 0 and never go negative.
        if (pubTime > 0)
        {
            pubTime--;
        }
        if (pubFreeTime > 0)
        {
            pubFreeTime--;
        }
        if (eventTime > 0)
        {
            eventTime--;
        }
        foreach (HeroVO vo in heroList)
        {
            // MatingTime has no floor; the event fires only on the tick when it is exactly 0. It
            // fires once for each hero that reaches 0 on that tick, so several heroes give several
            // dispatches.
            vo.MatingTime--;
            if (vo.MatingTime == 0)
            {
                FrameCore.instance.dispatchEvent("UpHeroList", null);
            }
        }

        foreach (HeroVO vo in FriendHerolist)
        {
            vo.MatingTime--;
            if (vo.MatingTime == 0)
            {
                FrameCore.instance.dispatchEvent("UpFriendHeroList", null);
            }
        }

        foreach (AdvenEventVO vo in advenEventList)
        {
            // Only events with CId 100002 or 100007 count down BattleTime.
            if (vo.CId == 100002 || vo.CId == 100007)
            {
                vo.BattleTime--;
            }
        }

        foreach (AdvenVO vo in advenList)
        {
            // An adventure counts only once it has at least 3 wins and is not the user's current
            // AdvenId.
            if (vo.WinCount >= 3 && vo.CId != user.AdvenId)
            {
                // EventTime drops by 0.5 each tick, so the window [0, 0.2) is entered at most once
                // for a given drop. For example, 1.0 → 0.5 → 0.0: at 0.0 the check passes and
                // "9001" is sent, then the value becomes -0.5 and the check no longer passes.
                if (vo.EventTime >= 0 && vo.EventTime - 0.2f < 0)
                {
                    FrameCore.instance.call("9001", null, null, null);
                }
                vo.EventTime -= 0.5f;
            }
        }
    }
}
