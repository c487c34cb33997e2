/*
 * Holds the player's heroes; HerosList is null until setHerosList rebuilds it from a JSON array,
 * dropping any earlier list.
 */
using System.Collections.Generic;
using LitJson;

public class Model_Player:modelBase
{
	public List<HeroVO> HerosList;
	public Model_Player ()
	{
		
	}
	public void setHerosList(JsonData heros)
	{
		HerosList = new List<HeroVO> ();
		for (int i = 0; i < heros.Count; i++) {
            HerosList.Add(HeroVO.createVO (heros [i], null));
		}
	}

}
