/*
 * Plain state holder with skill, job and etype strings, zero stat fields, elv 1 and sortid 2.
 */
using LitJson;

public class Model_Market:modelBase
{
	public string skill = string.Empty;
	public string job = string.Empty;
	public int power = 0;
	public int will = 0;
	public int keen = 0;
	public int pricetype = 0;
	public int elv = 1;
	public string etype = string.Empty;
	public int sortid = 2;

	public Model_Market ()
	{
		
	}
}
