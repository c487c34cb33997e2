/*
 * Plain state holder for the smith view: forge type and its name, the selected scroll, the scroll
 * list and a page node.
 */
using System.Collections.Generic;
using LitJson;

public class Model_Smith:modelBase
{
	public int type = 1; //锻造类型
	public string typename = string.Empty;
	public ForgescrollVO indexvo;
	public List<ForgescrollVO> list;
	public View_SMithPageNode indexPageNode;
}
