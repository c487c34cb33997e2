/*
 * Tracks the pub's active page and its sort settings: each page owns its own PubSortData, and
 * setIndexPage points indexSort at the matching one.
 */
using System.Collections.Generic;

public class Model_Pub: modelBase
{
	public int indexPage = 1;
	public PubSortData indexSort;

    public PubSortData daimSort = new PubSortData(1, 2);

    public PubSortData goldSort = new PubSortData(2, 1);

    public List<HeroVO> daimList = new List<HeroVO>();
    public List<HeroVO> goldList = new List<HeroVO>();
    public Model_Pub()
	{
    }

	public void setIndexPage(int page)
	{
		indexPage = page;
		// Page 1 selects daimSort and any other page selects goldSort; indexSort stays null until
		// the first call.
		if (page == 1)
			indexSort = daimSort;
		else
			indexSort = goldSort;
	}




}

public class PubSortData
{
	public int type = 1;
    public int sortid = 2;
	public string skill = string.Empty;
	public string job = string.Empty;
	public int power = 0;
	public int will = 0;
	public int keen = 0;
	public PubSortData (int type,int sortid=1)
	{
		this.type = type;
		this.sortid = sortid;
	}
}
