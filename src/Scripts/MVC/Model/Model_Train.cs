/*
 * Holds training screen state and a tutor list; addTutor, removeTutor and hasTutor match entries
 * by reference equality of their hero, not by field values.
 */
using System.Collections.Generic;
using LitJson;

public class Model_Train:modelBase
{
	public int indexid = 0;
	public int indextype = 0;
	public int indexprice = 0;
	public HeroVO indexhero;
	public int tutorType = 1;
	public int power = 0;
	public int will = 0;
	public int keen = 0;
	public int pricetype = 0;
	public int sortid = 2;
	public string skill = string.Empty;
	public string job = string.Empty;
	public bool newTutor = false;
	public List<TrainHeroVO> tutorlist = new List<TrainHeroVO>();
	public Model_Train ()
	{
		
	}

	public void addTutor(TrainHeroVO vo)
	{
		// Adding a vo whose hero is already listed does nothing, so through addTutor each HeroVO
		// appears at most once.
		for (int i = 0; i < tutorlist.Count; i++) {
			if (tutorlist [i].hero == vo.hero)
				return;
		}
		tutorlist.Add (vo);
	}
	public void removeTutor(TrainHeroVO vo)
	{
		for (int i = 0; i < tutorlist.Count; i++) {
			if (tutorlist [i].hero == vo.hero) {
				// Only the first match is removed, and the method returns at once.
				tutorlist.RemoveAt (i);
				return;
			}
		}
	}
	public bool hasTutor(HeroVO vo)
	{
		if (vo == null)
			return false;
		foreach (var item in tutorlist) {
			if (item.hero == vo)
				return true;
		}
		return false;
	}
}
