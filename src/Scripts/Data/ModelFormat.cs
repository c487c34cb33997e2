/*
 * Registers a decoder with ServerData for each server message code at startup, so replies to those
 * codes can be parsed. Registration runs in Unity's Awake, so this component must be active in the
 * scene before the first reply arrives. Most codes get their own decoder class named after the
 * code. A few decoders are shared: _1101 handles 1101, 1102, 1103 and 1105, and _6002_6004 handles
 * 6002, 6004, 2005 and 2006. The trailing comments give a label for each code, with -1 for a
 * single object or 1 for an array.
 */
using UnityEngine;
using wage;
using LitJson;

public class ModelFormat : MonoBehaviour {
    /// <summary>
    /// One call registers each code; if the same code were registered again, what happens depends
    /// on ServerData.addDataDecoding.
    /// </summary>
    private void Awake(){
        ServerData.instance.addDataDecoding("9999",new _9999()); // -1 为 vo ，1 为数组

        //登录消息，伙伴列表，游戏分页初始化成功
        ServerData.instance.addDataDecoding("1001", new _1001()); /*_Login  -1 */
        ServerData.instance.addDataDecoding("1002", new _1002 ()); /*_HeroList  1 */
        ServerData.instance.addDataDecoding("1003", new _1003 ()); /*_HeroProperty  -1 */
        ServerData.instance.addDataDecoding("1004", new _1004 ()); /*_UserUpdate  -1 */


        //购买耐力，丹药，鸽子
        ServerData.instance.addDataDecoding("1101", new _1101 ()); /*_ItemBuy  -1 */
        // 1102 and 1103 reuse the _1101 decoder, so their replies are parsed the same way as 1101.
        ServerData.instance.addDataDecoding("1102", new _1101 ()); /*_ItemBuy  -1 */
        ServerData.instance.addDataDecoding("1103", new _1101 ()); /*_ItemBuy  -1 */

        ServerData.instance.addDataDecoding("1104", new _1104 ()); /*_RenBuy  -1 */
        // 1105 shares _1101 as well, while 1104 between them has its own decoder.
        ServerData.instance.addDataDecoding("1105", new _1101 ()); /*_ItemBuy  -1 */
        ServerData.instance.addDataDecoding("1106", new _1106 ()); /*_CailiaoBuy  -1 */
        ServerData.instance.addDataDecoding("1107", new _1107 ()); /*_GeziExpand  -1 */

        //酒馆
        ServerData.instance.addDataDecoding("2001", new _2001 ()); /*_PubView  -1 */
        //heroTrade
        ServerData.instance.addDataDecoding("2003", new _2003 ()); /*_Share  -1 */

        //集市    
        ServerData.instance.addDataDecoding("3001", new _3001 ()); /*_Market  -1 */
        ServerData.instance.addDataDecoding("3002", new _3002 ()); /*_MarketBuy  -1 */
        ServerData.instance.addDataDecoding("3003", new _3003 ()); /*_MarketFresh  -1 */

        //锻造炉
        ServerData.instance.addDataDecoding("4001", new _4001 ()); /*_ForgecEquip  -1 */
        ServerData.instance.addDataDecoding("4002", new _4002 ()); /*_ForgeView  -1 */
        ServerData.instance.addDataDecoding("4003", new _4003 ()); /*_ForgeCreate  -1 */
        ServerData.instance.addDataDecoding("4004", new _4004 ()); /*_ForgeCreateEnd  -1 */
        ServerData.instance.addDataDecoding("4005", new _4005 ()); /*_ForgeUpLevel  -1 */
        ServerData.instance.addDataDecoding("4006", new _4006 ()); /*_ForgeWash  -1 */
        ServerData.instance.addDataDecoding("4007", new _4007 ()); /*_ForgeGINSENG  -1 */

        ServerData.instance.addDataDecoding("4010", new _4010());/*_EquipAttDetail  -1 */
        ServerData.instance.addDataDecoding("4011", new _4011());/*_EquipRefres  -1 */

        // Code 4103 has its own decoder class, separate from 4003.
        ServerData.instance.addDataDecoding("4103", new _4103()); /*_ForgeCreate  -1 */

        //培养
        ServerData.instance.addDataDecoding("5001", new _5001 ()); /*_Train  -1 */
        ServerData.instance.addDataDecoding("5002", new _5002 ()); /*_TrainStudy  -1 */
        ServerData.instance.addDataDecoding("5003", new _5003 ()); /*_TrainGraduate  -1 */
        // 5004 is registered with its own decoder and has no label comment.
        ServerData.instance.addDataDecoding("5004", new _5004 ());

        //英雄好友
        ServerData.instance.addDataDecoding("6002", new _6002_6004 ());
        ServerData.instance.addDataDecoding("6003", new _6003 ()); /*_FriendAsk  -1 */
        ServerData.instance.addDataDecoding("6004", new _6002_6004 ()); /*_FriendAccept  -1 */
        // Codes 2005 and 2006, from the pub range, are parsed by the friend decoder.
        ServerData.instance.addDataDecoding("2005", new _6002_6004 ());
        ServerData.instance.addDataDecoding("2006", new _6002_6004 ());

        // 成就--7001,7002,7003
        ServerData.instance.addDataDecoding("7001", new _7001 ());
        ServerData.instance.addDataDecoding("7002", new _7002 ());
        ServerData.instance.addDataDecoding("7003", new _7003 ());
        //科技
        ServerData.instance.addDataDecoding("8001", new _8001()); /*_ScrollTree  -1 */
        ServerData.instance.addDataDecoding("8002", new _8002 ()); /*_SkillLevelUp  -1 */
        ServerData.instance.addDataDecoding("8003", new _8003 ()); /*_SkillReset  -1 */
        ServerData.instance.addDataDecoding("8004", new _8004()); /*_SkillLeader  -1 */
        //世界地图
        ServerData.instance.addDataDecoding("9001", new _9001()); /*_MapReceive  -1 */
        ServerData.instance.addDataDecoding("9002", new _9002 ()); /*_ResourceGet  -1 */
        ServerData.instance.addDataDecoding("9003", new _9003 ()); /*_MapInfo  -1 */
        ServerData.instance.addDataDecoding("9004", new _9004 ()); /*_MapStudy  -1 */
        ServerData.instance.addDataDecoding("9005", new _9005 ()); /*_MapGraduate  -1 */
        ServerData.instance.addDataDecoding("9007", new _9007 ()); /*_MapBuy  -1 */

        ServerData.instance.addDataDecoding("9008", new _9008());/*_MapChoose  -1 */

        //message
        ServerData.instance.addDataDecoding("9998", new _9998 ()); /*_MailList  1 */
    }
}
