/*
 * Parses a JSON array of ids, splits it into rows of three and shows each row as a Hero_GeXingNode
 * stacked downward. It returns the total height for the caller. Nodes are reused by index, taken
 * from poolList or created from a prefab. Rows beyond the new count are cached and pooled.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class Hero_GeXingModel:MonoBehaviour
{
	

	public Canvas NodeList{get;set;}

	private int _y = 0;
	private List<Hero_GeXingNode> nodeList;
	private List<Hero_GeXingNode> poolList;
	private int Gap = 5;
	void Awake()
	{
		nodeList = new List<Hero_GeXingNode>();
		poolList = new List<Hero_GeXingNode>();
	}
	public int setData(string value)
	{
		_y = 0;
		JsonData json = JsonMapper.ToObject(value);
		List<List<int>> allList = new List<List<int>> ();
		int column = 0; 
		for (int i=0; i< json.Count; i++) {
			// column restarts every third element, so [4,9,2,7] becomes [[4,9,2],[7]] and an empty
			// array gives no rows.
			if(column%3==0)
			{
				column = 0;
				allList.Add(new List<int> ());
			}
			if(column<3)
				allList[allList.Count-1].Add(int.Parse(json[i].ToString()));
			column ++;
		}
		for (int i = 0; i < allList.Count; i++) {
			Hero_GeXingNode node;
			if(nodeList.Count>i)
			{
				node = nodeList[i];
			}else
			{

				if(poolList.Count>0)
				{
					node = poolList[0];
					poolList.RemoveAt(0);
				}else
				{
					node = Unit.CreatePrefab<Hero_GeXingNode>("UIRes/Hero/GeXingNode");
				}
				node.transform.SetParent(NodeList.transform);
				nodeList.Add(node);
			}
			// Each node reports its height, which is 25, and the next row starts height plus Gap
			// lower. Rows therefore sit at 0, −30, −60.
			int height = node.setData(allList[i]);
			node.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,_y);
			_y -= (height + Gap);
		}
		
		while (nodeList.Count > allList.Count)
		{
			UIRoot.instance.addToCache(nodeList[nodeList.Count - 1].gameObject);
			poolList.Add(nodeList[nodeList.Count - 1]);
			nodeList.RemoveAt(nodeList.Count - 1);
		}
		// _y ends at or below 0, hence Abs. For example, two rows leave _y at −60, giving a list
		// height of 60. The outer height is |−60 + offset − 4|.
		NodeList.GetComponent<RectTransform> ().sizeDelta = new Vector2 (246f, System.Math.Abs(_y));
		transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (262f, System.Math.Abs(_y + NodeList.GetComponent<RectTransform>().anchoredPosition.y - 4));
		return (int)transform.GetComponent<RectTransform> ().sizeDelta.y;
	}
}
