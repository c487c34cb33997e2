//随机角色名
public class RoleName
{
    private static string[] firstName = { "李", "王", "张", "刘", "陈", "杨", "赵", "黄", "周", "吴", "徐", "孙", "马", "朱", "胡", "郭", "何", "林", "高", "罗", "郑", "梁", "谢", "宋", "唐", "韩", "冯", "于", "董", "萧", "程", "曹", "袁", "邓", "许", "傅", "沈", "曾", "彭", "吕", "苏", "卢", "蒋", "蔡", "贾", "丁", "魏", "薛", "叶", "阎", "欧阳", "上官", "慕容", "司马", "诸葛" };
    private static string[] lastName = { "云", "风", "雪", "月", "星", "辰", "天", "龙", "虎", "豹", "剑", "刀", "锋", "羽", "翔", "飞", "腾", "逸", "轩", "宇", "浩", "然", "明", "杰", "豪", "英", "雄", "霸", "影", "寒", "冰", "炎", "雷", "霆", "岳", "山", "川", "河", "海", "青", "白", "紫", "玄", "灵", "若", "兰", "婉", "清", "瑶", "琳", "萱", "怡", "颖", "蓉", "嫣", "梦", "晴", "柔", "薇", "歌" };

    public static string getName()
    {
        // The surname is picked first; some entries have two characters, such as 欧阳.
        string name = firstName[RandomHelper.GetRandomInt(0, firstName.Length - 1)];
        // The given name has count characters, picked independently, so a character can repeat;
        // with a compound surname and count 2 the name has four characters.
        int count = RandomHelper.GetRandomInt(1, 2);
        for (int i = 0; i < count; i++)
        {
            name += lastName[RandomHelper.GetRandomInt(0, lastName.Length - 1)];
        }
        return name;
    }
}
