/*
 * Lays out heroes as HeroGroup cells under NodeGroup and returns the resulting height so a parent
 * can stack sections. Cells in heroList are reused by index. Missing cells come from poolList or a
 * new prefab. Surplus cells are cached and moved to the pool at the end, so repeated calls create
 * no more objects than the largest list needs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Hero_DiscipleModel : MonoBehaviour
{

	public Canvas NodeGroup{get;set;}

	private List<HeroGroup> heroList;
	private List<HeroGroup> poolList;
	private int _y = 0;
	private int Gap = 2;
	void Awake()
	{
		heroList = new List<HeroGroup> ();
		poolList = new List<HeroGroup> ();
	}


	public int setData(List<HeroVO> voList)
	{
		_y = 0;
		for (int i = 0; i < voList.Count; i++) {
			HeroGroup heroGroup;
			// Reuse the cell already at this index. Only new cells are reparented.
			if (heroList.Count > i)
			{
				heroGroup = heroList [i];
			}
			else
			{
				if(poolList.Count>0)
				{
					heroGroup = poolList[0];
					poolList.RemoveAt(0);
				}
				else
				{
					heroGroup = Unit.CreatePrefab<HeroGroup> ("UIRes/Hero/Canvas_hero");
				}
				heroList.Add (heroGroup);
				heroGroup.transform.SetParent (NodeGroup.transform);
			}
			heroGroup.setData (voList [i], false);
			// Every cell is put at y 0. NodeGroup's GridLayoutGroup does the actual placement when
			// SetLayoutVertical runs below.
			heroGroup.GetComponent <RectTransform> ().anchoredPosition = new Vector2 (0, _y);
		}
		NodeGroup.GetComponent<GridLayoutGroup> ().SetLayoutVertical();
		// Height assumes three cells per row, 80 tall with a gap of 2. For example, 7 heroes give
		// 3 rows and 3 × 80 + 2 × 2 = 244. No heroes give 0.
		int rows = (int)System.Math.Ceiling(voList.Count/ 3.0);
		_y = rows * 80 + System.Math.Max(0, rows -1) * Gap;
		
		// Trim from the end so the kept cells stay aligned with voList indices.
		while (heroList.Count > voList.Count)
		{
			UIRoot.instance.addToCache(heroList[heroList.Count - 1].gameObject);
			poolList.Add(heroList[heroList.Count - 1]);
			heroList.RemoveAt(heroList.Count - 1);
		}
		NodeGroup.GetComponent<RectTransform> ().sizeDelta = new Vector2 (262f, System.Math.Abs(_y));
		// The outer height adds 20 and removes NodeGroup's y offset. For example, _y 244 with
		// offset −30 gives 244 + 30 + 20 = 294.
		transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (262f, System.Math.Abs(_y - NodeGroup.GetComponent<RectTransform> ().anchoredPosition.y + 20));
		return (int)transform.GetComponent<RectTransform> ().sizeDelta.y;
	}
}
