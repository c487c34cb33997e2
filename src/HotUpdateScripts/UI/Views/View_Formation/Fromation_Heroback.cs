/*
 * Drives twelve formation cell backgrounds, and Awake gives each one a Fromation_HerobackNode with
 * an index starting at 1. setCount locks or unlocks the cells in groups of three by the grid
 * count. It also stores that count in the static count field that isOpen reads, so isOpen follows
 * the latest setCount of any instance. setYinzi either hides all markers or shows them on open
 * cells that no hero point occupies.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Fromation_Heroback : MonoBehaviour
{
	[AutoFind]
	public Canvas NodeBack1 { get; set;}
	[AutoFind]
	public Canvas NodeBack2 { get; set;}
	[AutoFind]
	public Canvas NodeBack3 { get; set;}
	[AutoFind]
	public Canvas NodeBack4 { get; set;}
	[AutoFind]
	public Canvas NodeBack5 { get; set;}
	[AutoFind]
	public Canvas NodeBack6 { get; set;}
	[AutoFind]
	public Canvas NodeBack7 { get; set;}
	[AutoFind]
	public Canvas NodeBack8 { get; set;}
	[AutoFind]
	public Canvas NodeBack9 { get; set;}
	[AutoFind]
	public Canvas NodeBack10 { get; set;}
	[AutoFind]
	public Canvas NodeBack11 { get; set;}
	[AutoFind]
	public Canvas NodeBack12 { get; set;}
	public static int count;
	private List<Fromation_HerobackNode> nodelist = new List<Fromation_HerobackNode>();
	
	void Awake ()
	{
		ViewMapping.mapping(this, gameObject);

		nodelist.Add(NodeBack1.gameObject.AddComponent<Fromation_HerobackNode>());
		nodelist.Add(NodeBack2.gameObject.AddComponent<Fromation_HerobackNode>());
		nodelist.Add(NodeBack3.gameObject.AddComponent<Fromation_HerobackNode>());
		nodelist.Add(NodeBack4.gameObject.AddComponent<Fromation_HerobackNode>());
		nodelist.Add(NodeBack5.gameObject.AddComponent<Fromation_HerobackNode>());
		nodelist.Add(NodeBack6.gameObject.AddComponent<Fromation_HerobackNode>());
		nodelist.Add(NodeBack7.gameObject.AddComponent<Fromation_HerobackNode>());
		nodelist.Add(NodeBack8.gameObject.AddComponent<Fromation_HerobackNode>());
		nodelist.Add(NodeBack9.gameObject.AddComponent<Fromation_HerobackNode>());
		nodelist.Add(NodeBack10.gameObject.AddComponent<Fromation_HerobackNode>());
		nodelist.Add(NodeBack11.gameObject.AddComponent<Fromation_HerobackNode>());
		nodelist.Add(NodeBack12.gameObject.AddComponent<Fromation_HerobackNode>());
		for (int i = 0; i < nodelist.Count; i++){
			nodelist[i].setIndex(i + 1);
		}
	}

    /// <summary>
    /// Every cell gets the same background, from Assets.getMazeIcon with this id and 3.
    /// </summary>
    public void setNodeBack(int ID)
    {
		for(int i=0;i<nodelist.Count;i++){
			nodelist[i].setBack(ID);
		}
    }

	public void setCount(int value)
	{
		// Cells 4 to 6 are always open, 7 to 9 need a count above 3, 1 to 3 above 6, and 10 to 12
		// above 9; a count of 7 opens cells 1 to 9 and locks 10 to 12.
		count = value;
        nodelist[0].setCanuse(value>6);
        nodelist[1].setCanuse(value>6);
        nodelist[2].setCanuse(value>6);
        nodelist[3].setCanuse(true);
        nodelist[4].setCanuse(true);
        nodelist[5].setCanuse(true);
        nodelist[6].setCanuse(value>3);
        nodelist[7].setCanuse(value>3);
        nodelist[8].setCanuse(value>3);
        nodelist[9].setCanuse(value>9);
        nodelist[10].setCanuse(value>9);
        nodelist[11].setCanuse(value>9);
	}

	public void setYinzi(int type,Dictionary<int,int> pointlist)
    {
		//全隐藏
		if(type == 1)
        {
            for (int i = 0; i < nodelist.Count; i++)
            {
                nodelist[i].setNullImage(false);
            }
		}
		//显示
		else if(type == 2)
		{
            // Type 2 first shows the marker on every cell, and setNullImage keeps it hidden on
            // locked cells; any other type besides 1 and 2 changes nothing.
            for (int i = 0; i < nodelist.Count; i++)
            {
                nodelist[i].setNullImage(true);
            }
            // Point values are cell numbers starting at 1, so the marker is hidden on each
            // occupied cell.
            foreach (KeyValuePair<int, int> pp in pointlist)
            {
                nodelist[pp.Value-1].setNullImage(false);
            }
		}
	}

	public static bool isOpen(int p){
		bool isjs = false;
		// Uses the same thresholds as setCount, read from the static count; any number outside 1
		// to 12 returns false.
		switch(p){
			case 1:
			case 2:
			case 3:
			if(Fromation_Heroback.count > 6){
				isjs = true;
			}
			break;
			
			case 4:
			case 5:
			case 6:
			isjs = true;
			break;

			case 7:
			case 8:
			case 9:
			if(Fromation_Heroback.count > 3){
				isjs = true;
			}
			break;

			case 10:
			case 11:
			case 12:
			if(Fromation_Heroback.count > 9){
				isjs = true;
			}
			break;
		}
		return isjs;
	}
}
