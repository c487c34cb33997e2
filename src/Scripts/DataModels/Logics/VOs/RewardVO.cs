/*
 * Parses rewards from text: createVoList splits on commas, and createVO splits each part on '|'
 * into type, ID and Count, e.g. "1|1001|5".
 */
using System;
using System.Collections.Generic;
using LitJson;

public class RewardVO :VO
{
	public int type;
	public int ID;
	public int Count;

	public RewardVO ()
	{
		
	}
	public static RewardVO createVO(string value)
	{
		// Fewer than three parts makes the array indexing throw.
		var arr = value.Split ('|');
		return new RewardVO () {
			type = int.Parse (arr [0]),
			ID = int.Parse (arr [1]),
			Count = int.Parse (arr [2])
		};
	}
	public static List<RewardVO> createVoList(string value)
	{
		List<RewardVO> list = new List<RewardVO>();
		var arrstr = value.Split (',');
		for (int i = 0; i < arrstr.Length; i++) {
			list.Add (createVO (arrstr[i]));
		}
		return list;
	}
}
