//每帧刷新接口
public interface ICycle
{
    //时间推进，单位毫秒
    void advanceTime(int time);
    //定时刷新（每秒）
    void timeRun();
}
