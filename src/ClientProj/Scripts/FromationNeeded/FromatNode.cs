/*
 * Shows one formation slot. setData takes a role object from BoneRes, reskins it and returns it
 * when the unit changes or the slot empties. It also shows four colour arrows for heroes and may
 * play a power change effect. A FromatNodeDrag component is added on the first setData and enabled
 * only when the public hasDrag flag is set and a VO is present. Clicking a monster slot opens its
 * info view. Effect instances sit in a static pool shared by all nodes and keyed by effect name,
 * and effectNode signals when an effect's animation ends so the instance can go back to that pool.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using wage;
using System.Linq;

using DragonBones;

public class FromatNode : MonoBehaviour, IPointerClickHandler {
    public Image Image_NodeBack { get; set; }
    public Image Image_arrows1 { get; set; }
    public Image Image_arrows2 { get; set; }
    public Image Image_arrows3 { get; set; }
    public Image Image_arrows4 { get; set; }

    public Canvas Canvas_herogroup { get; set; }
    /// <summary>
    /// Role object borrowed from BoneRes by the first Skin entry. It is kept while the VO Id stays
    /// the same and handed back under the old VO's first Skin entry when the Id changes or the slot
    /// is emptied.
    /// </summary>
    private RectTransform RoleSP;
    private BoneRole role;
    public VO vo;  
    public bool hasDrag;
    /// <summary>
    /// True when the last setData received a VO. It is combined with hasDrag to decide whether
    /// dragging is enabled.
    /// </summary>
    private bool _hasDrag;
    public int index;
    /// <summary>
    /// Static, so every slot draws from and returns to the same pool of power change effects, one
    /// list per effect name.
    /// </summary>
    private static Dictionary<string, List<GameObject>> EffectPool;
    public effectNode effect;
    public string effectType;
    void Awake() {
        ViewMapping.mapping(this, gameObject);
    }

    /// <summary>
    /// The old Skin list is read before this.vo is replaced, because handing the role back to
    /// BoneRes needs the previous first skin entry. this.vo is overwritten only after all role
    /// handling is done.
    /// </summary>
    public void setData(VO vo, bool isChangePoint, int ChangeCount) {

        _hasDrag = vo == null ? false : true;
        List<string> oldskin = null;

        if (this.vo != null) {
            oldskin = this.vo.getStrV("Skin").Split('|').ToList();
        }

        // The drag component starts disabled and is switched on further down only for a filled
        // slot.
        if (GetComponent<FromatNodeDrag>() == null) {
            gameObject.AddComponent<FromatNodeDrag>().enabled = false;
        }

        if (vo == null) {
            if (RoleSP!=null && this.vo != null) {
                BoneRes.saveRole(int.Parse(oldskin[0]), RoleSP);
            }
            GetComponent<FromatNodeDrag>().enabled = false;
            if (role != null) {
                role.armature.RemoveEventListener(EventObject.FRAME_EVENT, playActionComplete);
                role = null;
            }
        }
        else {
            //修改武器
            List<string> skins = vo.getStrV("Skin").Split('|').ToList();
            // With no previous VO, a new role is always fetched. With the same Id, the existing
            // RoleSP is reused and only reskinned.
            if (this.vo == null) {
                RoleSP = BoneRes.getRole(int.Parse(skins[0]), 1);
            }
            else
            {
                if (this.vo.getIntV("Id") != vo.getIntV("Id")) {
                    BoneRes.saveRole(int.Parse(oldskin[0]), RoleSP);
                    RoleSP = BoneRes.getRole(int.Parse(skins[0]), 1);
                }
            }

            // The listener is removed before role is reassigned and added back below, so the role
            // carries exactly one registration no matter how often setData runs.
            if (role != null) {
                role.armature.RemoveEventListener(EventObject.FRAME_EVENT, playActionComplete);
            }
            role = RoleSP.GetComponent<BoneRole>();
            GetComponent<FromatNodeDrag>().enabled = hasDrag && _hasDrag;
            // The first Skin entry selects the role and the rest are skin parts. For example,
            // "101|a|b" fetches role 101 and passes ["a","b"] to setSkin.
            skins.RemoveAt(0);
            role.setSkin(skins, vo is HeroVO ? BoneRole.getWeaponName((vo as HeroVO).EquipmentList) : string.Empty);
            RoleSP.SetParent(Canvas_herogroup.transform);
            RoleSP.localScale = new Vector3(200, 200, 1);
            RoleSP.position = Canvas_herogroup.transform.TransformPoint(new Vector3(35, -70, 0));
        }
        if (role != null) {
            role.armature.AddEventListener(EventObject.FRAME_EVENT, playActionComplete);
        }

        this.vo = vo;

        // Arrow sprites are assigned only for heroes. For any other VO, the arrows are hidden just
        // below.
        if (vo is HeroVO) {
            Image_arrows1.sprite = getArrowsSprite(vo.getIntV("Color1"));
            Image_arrows2.sprite = getArrowsSprite(vo.getIntV("Color2"));
            Image_arrows3.sprite = getArrowsSprite(vo.getIntV("Color3"));
            Image_arrows4.sprite = getArrowsSprite(vo.getIntV("Color4"));
        }       
        Image_arrows1.gameObject.SetActive(vo is HeroVO);
        Image_arrows2.gameObject.SetActive(vo is HeroVO);
        Image_arrows3.gameObject.SetActive(vo is HeroVO);
        Image_arrows4.gameObject.SetActive(vo is HeroVO);


        Image_arrows1.rectTransform.sizeDelta = new Vector2(10, 10);
        Image_arrows2.rectTransform.sizeDelta = new Vector2(10, 10);
        Image_arrows3.rectTransform.sizeDelta = new Vector2(10, 10);
        Image_arrows4.rectTransform.sizeDelta = new Vector2(10, 10);

        // A positive ChangeCount plays the power-up effect and a negative one plays the power-down
        // effect. Zero plays nothing.
        if (vo is HeroVO && isChangePoint && ChangeCount != 0)
        {
            playChangePointEffect(ChangeCount> 0 ? "Effect_powerUp":"Effect_powerDown");
        }

    }

    /// <summary>
    /// A hero always occupies one cell. Any other VO reports its own "size" value.
    /// </summary>
    public int getSize() {
        return vo is HeroVO ? 1 : vo.getIntV("size");
    }


    /// <summary>
    /// Keys 1 to 4 pick a colour sprite. Any other key returns null, which leaves the image with no
    /// sprite.
    /// </summary>
    private Sprite getArrowsSprite(int key) {
        Sprite temp = null;
        switch (key) {
            case 1: temp = Assets.getSprite("assets/resources/uires/hero/blue.png"); break;
            case 2: temp = Assets.getSprite("assets/resources/uires/hero/green.png");; break;
            case 3: temp = Assets.getSprite("assets/resources/uires/hero/red.png");; break;
            case 4: temp = Assets.getSprite("assets/resources/uires/hero/yellow.png");; break;
        }
        return temp;
    }
   
    /// <summary>
    /// The static vo is set before openView so the monster view can read it when it opens.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {  
        if (vo != null && vo is MonsterVO) {
            View_MonsterInfo.vo = vo as MonsterVO;
            FrameCore.instance.openView<View_MonsterInfo>();
        }
    }

    private void playActionComplete(string str, EventObject evt) {
        if (evt.type == EventObject.FRAME_EVENT) {
            // When an attack or skill animation ends, the role returns to its Normal action.
            if (evt.name == "Action_AttackComplete" || evt.name == "Action_SkillComplete") {
                role.ChangeAction("Normal");
            }
        }
    }

    public BoneRole getRole() {
        return role;
    }

    private void playChangePointEffect(string type)
    {
        // A still-playing effect is pooled under its current effectType before that field is
        // overwritten, so it lands in the right list.
        if (effect!=null)
        {
           playComplete(effect.gameObject, effectType);
        }
        effectType = type;
        if (EffectPool == null)
        {
            EffectPool = new Dictionary<string, List<GameObject>>();
        }

        if (!EffectPool.ContainsKey(effectType))
        {
            EffectPool.Add(effectType, new List<GameObject>());
        }

        // The first pooled instance is reused and removed from the list. A new prefab is created
        // only when that list is empty.
        if (EffectPool[effectType].Count>0)
        {
            effect = EffectPool[effectType][0].GetComponent<effectNode>();
            EffectPool[effectType].RemoveAt(0);
        }
        else
        {
            effect = Unit.CreatePrefab<effectNode>("UIRes/formation/" + effectType);
        }

        // The callback reads the effect and effectType fields at the moment it fires, not at the
        // moment it is created.
        effect.action = () => { playComplete(effect.gameObject, effectType); };

        effect.transform.parent = this.transform;
        var temp = effect.gameObject.GetComponent<RectTransform>();
        temp.anchoredPosition = new Vector2(12, 25);
        temp.localScale = new Vector3(1, 1, 1);
        temp.sizeDelta = new Vector2(60, 140);
    }

    /// <summary>
    /// Expects EffectPool to already hold a list for type, which playChangePointEffect creates
    /// before any effect is started.
    /// </summary>
    public void playComplete(GameObject go,string type)
    {
        UIRoot.instance.addToCache(go);
        EffectPool[type].Add(go);
        this.effect = null;
    }

}
/// <summary>
/// Relays the end event of the AnimationEvent component on the same object to whatever action the
/// owner has set.
/// </summary>
public class effectNode : MonoBehaviour 
{
    public System.Action action;
    void Awake()
    {
        AnimationEvent animEvt = gameObject.GetComponent<AnimationEvent>();
        if (animEvt != null)
        {
            animEvt.action = playEnd;
        }
    }

    private void playEnd(int type)
    {
        // The action runs once and is then cleared, so a repeated end event cannot pool the same
        // object twice.
        if (action != null) { action(); }
        action = null;
    }

}
