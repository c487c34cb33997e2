/*
 * Contract for auto-laid-out list nodes, which take a VO and a callback that receives a VO.
 */
using System;

//自动排列的列表节点
public interface IAudoLayoutNode
{
    void SetData(VO vo, Action<VO> callBack);
}
