/*
 * Lays out formation nodes on a grid three cells wide with cells 90 units apart, reusing node
 * GameObjects from a pool keyed by node size. setData records each hero's link count under the
 * previous data, recycles all shown nodes through Format, stores copies of the VO list and the
 * hero-to-point map, then creates and places one node per VO. A hero's link count is the number of
 * grid neighbours with a matching side color, worked out by getLinkCount and isLink from the
 * stored list and points. ResetEffect and playHeroTiao act on the nodes currently shown.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Fromation_Fromat : MonoBehaviour
{
	private List<FromatNode> nodeList;
	private Dictionary<int,List<GameObject>> nodePool;
	private int _state;
	private int _maxGrid;
	private List<VO> _voList;
	private Dictionary<int,int> _points;

	void Awake ()
	{
		ViewMapping.mapping(this, gameObject);
		nodeList = new List<FromatNode>();
		nodePool = new Dictionary<int,List<GameObject>>();
	}

	public void ResetEffect(){
		// Every node that still holds an effect has it finished through playComplete.
		for(int i=0 ; i<nodeList.Count ; i++){
			if(nodeList[i].effect != null){
				nodeList[i].playComplete(nodeList[i].effect.gameObject,nodeList[i].effectType);
			}
			
		}
	}

	public void setData(int state, int maxGrid, List<VO> voList, Dictionary<int,int> points,bool isChangePoint = false)
	{
		// Link counts are taken from the previous _voList and _points before those fields are
		// replaced, so a hero that was already shown gets the change in its link count rather than
		// the total.
		Dictionary<int,int> linkDic = new Dictionary<int,int>();
		if(_voList != null && _points != null){
			for (int j = 0; j < _voList.Count; j++){
				if(_voList[j] is HeroVO){
					linkDic.Add(_voList[j].getIntV("Id"),getLinkCount(_voList[j].getIntV("Id")));
				}
			}
		}
		
		Format();
		_state = state;
		_voList = CloneList(voList);
		_maxGrid = maxGrid;
		_points = CloneDic(points);
		for (int i = 0; i < voList.Count; i++){
			// Heroes always use size-1 nodes and take their cell from the points map; other VOs
			// supply their own size and point.
			FromatNode node = getNode(voList[i] is HeroVO?1:voList[i].getIntV("size"));
			node.transform.SetParent(transform);
			node.transform.localPosition = getNodePosition(voList[i] is HeroVO?_points[voList[i].getIntV("Id")]:voList[i].getIntV("point"));
			node.transform.localScale = new Vector3(1, 1, 1);
			// Dragging is allowed only in state 2.
			node.hasDrag = state == 2;
			if (voList[i] is HeroVO){
				if(linkDic.ContainsKey(voList[i].getIntV("Id"))){
					node.setData(voList[i],isChangePoint,getLinkCount(voList[i].getIntV("Id")) - linkDic[voList[i].getIntV("Id")]);	
				}else{
					node.setData(voList[i],isChangePoint,getLinkCount(voList[i].getIntV("Id")));	
				}
			}else{
				node.setData(voList[i],false,0);	
			}
			nodeList.Add(node);
		}
	}

	/// <summary>
	/// Returns each node's GameObject to the pool under its size and resets it, clearing its data
	/// and showing all four arrows. It then destroys the FromatNode component, so getNode adds a
	/// fresh component when it reuses the object.
	/// </summary>
	private void Format()
	{
		ResetEffect();
		while(nodeList.Count > 0)
		{
			if (!nodePool.ContainsKey(nodeList[0].getSize())){
				nodePool.Add(nodeList[0].getSize(),new List<GameObject>());
			}
			nodePool[nodeList[0].getSize()].Add(nodeList[0].gameObject);			
			UIRoot.instance.addToCache(nodeList[0].gameObject);
			nodeList[0].setData(null,false,0);
			nodeList[0].Image_arrows1.gameObject.SetActive(true);
			nodeList[0].Image_arrows2.gameObject.SetActive(true);
			nodeList[0].Image_arrows3.gameObject.SetActive(true);
			nodeList[0].Image_arrows4.gameObject.SetActive(true);
			Component.Destroy(nodeList[0].gameObject.GetComponent<FromatNode>());
			nodeList.RemoveAt(0);
		}
	}

	private FromatNode getNode(int size){
		// A size of 0 is treated as 1. When the pool is empty, the prefab named FromatNode plus
		// the size is loaded.
		if(size == 0 ){
			size = 1;
		}
		if (!nodePool.ContainsKey(size)){
			nodePool.Add(size,new List<GameObject>());
		}
		FromatNode node;
		if (nodePool[size].Count > 0)
		{
			node = nodePool[size][0].AddComponent<FromatNode>();
			nodePool[size].RemoveAt(0);
		}
		else
		{
			node = Unit.CreatePrefab<FromatNode>("UIRes/formation/FromatNode"+size);
		}
		return node;
	}

	private Vector3 getNodePosition(int p)
	{
		// Cells are numbered from 1, three per row, 90 units apart. In state 1 with a max grid of
		// 1 or 2, everything moves down one row, and in all of state 1 it is raised by 20. For
		// example, p=1 there gives (0, -70), while p=5 in other cases gives (90, -90).
		if(_state == 1){
			if(_maxGrid == 1 || _maxGrid == 2){
				p =p+3;
			}
		}	
		p--;
		Vector3 v = new Vector3();
		v.x = p%3 * 90;
		v.y = -(int)Math.Floor((float)p/3) * 90;
		if(_state == 1){
			v.y += 20;
		}
		return v;
	}

    public void playHeroTiao(int id)
    {
		// Every node whose VO has this Id plays the "tiao" action.
		for(int i=0 ; i<nodeList.Count ; i++){
			if(nodeList[i].vo.getIntV("Id") == id){
				nodeList[i].getRole().ChangeAction("tiao");
			}
		}
    }

    /// <summary>
    /// 当前阵图总连携数量
    /// </summary>
    private int getLinkCount(int _id)
    {
		int _link =0;

		// Counts 0 to 4 matching neighbours. Points one row apart differ by 3 and points in
		// adjacent columns differ by 1. Each of this hero's color indices is paired with a
		// neighbour index: 1 with 3 and 2 with 4. A hero without a point gets 0.
		if(_points.ContainsKey(_id)){ 
			int tPoint = _points[_id];
			int pLeft = tPoint - 3;	//左：上 2 (0,2)
			int pRight =tPoint + 3;	//右：下 3 (1,3)
			int pUp = tPoint - 1;	//上: 左 4 (1,3)
			int pDown =tPoint + 1;	//下: 右 1 (0,2)
			
			if(isLink(_id,1,pLeft,3)){
				_link = _link + 1;
			}
			if(isLink(_id,2,pDown,4)){
				_link = _link + 1;
			}
			if(isLink(_id,3,pRight,1)){
				_link = _link + 1;
			}
			if(isLink(_id,4,pUp,2)){
				_link = _link + 1;
			}
		}
		return _link;
    }

	private bool isLink(int id1,int color1,int p,int p_color)	//英雄id1获取颜色color1，p:位置1，p_color，位置1的英雄颜色
	{
		// A hero must be placed at p; the first one found in _points is used.
		if(p< 0 || p>12){
			return false;
		}
		if(!_points.ContainsValue(p)){
			return false;
		}
		int id2 = 0;
		foreach(KeyValuePair<int,int> pp in _points){
			if(pp.Value==p){
				id2 = pp.Key;
				break;
			}
		}
		int tPoint =_points[id1];
        // Ceiling(p/3) is the row and p%3 the column, so a neighbour must share one of them. This
        // drops wrap-arounds such as 3 and 4, which differ by 1 but share neither row nor column.
        if(Math.Ceiling((float)tPoint/3) != Math.Ceiling((float)p/3) && tPoint%3 != p%3){
            return false;
        }
		VO vo1 = _voList.Find((VO i)=>{return i.getIntV("Id") == id1;});
		VO vo2 = _voList.Find((VO i)=>{return i.getIntV("Id") == id2;});
		
		// Linked when vo1's Color{color1} value equals vo2's Color{p_color} value.
		if(vo1.getIntV("Color"+color1) == vo2.getIntV("Color"+p_color)){
			return true;
		}
		return false;
	}

	private List<VO> CloneList(List<VO> value)
    {
        // Shallow copy: the list is new, but the VO objects are shared with the caller.
        List<VO> list = new List<VO>();
        while (list.Count < value.Count)
        {
            list.Add(value[list.Count]);
        }
        return list;
    }
	
	private Dictionary<int,int> CloneDic(Dictionary<int,int> value)
    {
		// A copy, so later changes to the caller's dictionary do not alter the stored points.
		Dictionary<int,int> dic = new Dictionary<int,int>();
		foreach(KeyValuePair<int,int> pp in value){
			dic.Add(pp.Key,pp.Value);
		}
        return dic;
    }
}
