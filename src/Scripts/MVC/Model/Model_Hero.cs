/*
 * Plain state holder for the hero view: a FormatHero id list, skill and job strings, integer
 * fields defaulting to 0, and sortid 9.
 */
using System.Collections.Generic;
using LitJson;

public class Model_Hero:modelBase
{
	public List<int> FormatHero = new List<int>();
	public string skill = string.Empty;
	public string job = string.Empty;
	public int power = 0;
	public int will = 0;
	public int keen = 0;
	public int gene1 = 0;
	public int gene2 = 0;
	public int ismain = 0;//1主英雄
	public int sortid = 9;

	public Model_Hero ()
	{
		
	}
}
