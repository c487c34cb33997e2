/*
 * Carries the cell index that Fromation_HerobackNode.setIndex copies onto it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Fromation_yinziTag : MonoBehaviour
{
	public int index;
}
