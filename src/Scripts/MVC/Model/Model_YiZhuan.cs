/*
 * Plain state holder of integers; type and a1 to a4 default to 1 and allcount to 9.
 */
using LitJson;

public class Model_YiZhuan:modelBase
{
	public int time;
	public int count;
	public int skill1;
	public int skill2;
	public int p1;
	public int p2;
	public int type = 1;
	public int a1 = 1;
	public int a2 = 1;
	public int a3 = 1;
	public int a4 = 1;
	public int allcount = 9;
	public Model_YiZhuan ()
	{
		
	}
}
