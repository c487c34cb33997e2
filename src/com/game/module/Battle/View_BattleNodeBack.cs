/*
 * Background strip for one side of the battle, made of four images that formatBack fills with the
 * same maze sprite and setLine shows or hides.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class View_BattleNodeBack : MonoBehaviour
{
	private Vector3 position;

	public Image Image_1 { get; set; }

	public Image Image_2 { get; set; }

	public Image Image_3 { get; set; }

	public Image Image_4 { get; set; }

	private float shakeTime = 0.5f;

	private void Awake()
	{
		ViewMapping.mapping(this, base.gameObject);
	}

	/// <summary>
	/// Shows the first value images and hides the rest: 2 shows Image_1 and Image_2, 0 or less
	/// hides all, 4 or more shows all.
	/// </summary>
	public void setLine(int value)
	{
		Image_1.gameObject.SetActive(value >= 1);
		Image_2.gameObject.SetActive(value >= 2);
		Image_3.gameObject.SetActive(value >= 3);
		Image_4.gameObject.SetActive(value >= 4);
	}

	public void formatBack(int id)
	{
		Image_1.sprite = Assets.getMazeIcon(id, 4);
		Image_2.sprite = Assets.getMazeIcon(id, 4);
		Image_3.sprite = Assets.getMazeIcon(id, 4);
		Image_4.sprite = Assets.getMazeIcon(id, 4);
	}

	public void shake()
	{
	}

	private IEnumerator shakeBlock()
	{
		float elapsed = 0f;
		position = base.transform.position;
		while (elapsed < shakeTime)
		{
			elapsed += Time.deltaTime;
			Vector3 ver = default(Vector3);
			ver.x = position.x + RandomHelper.GetRandomInt(-2, 2);
			ver.y = position.y + RandomHelper.GetRandomInt(-2, 2);
			base.transform.position = ver;
			yield return null;
		}
		base.transform.position = position;
	}
}
