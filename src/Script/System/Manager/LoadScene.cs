/*
 * Switches scenes through an intermediate "Loading" scene. Load stores the target name and
 * progress flag in statics. This component, in the loading scene, reads them in Start and begins
 * the async load. Update eases a percentage readout toward the load progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    public static string NextName = string.Empty; 

    private static bool _progress;

    private AsyncOperation operation;

    private float targetValue; //目标进度

    private float index; //进度指示器

    private int speed = 1; //进度条变化速度

    public static void Load(string sceneName, bool progress = false)
    {
        _progress = progress;
        NextName = sceneName;
        SceneManager.LoadScene("Loading");
    }

    public Text jindu { get; set; }

    private void Awake()
    {
        //初始化界面mapping
        ViewMapping.mapping(this, gameObject);
    }

    void Start()
    {
        index = 0;
        jindu.text = "0%";
        if (string.IsNullOrEmpty(NextName))
        {
            return;
        }
        StartCoroutine(Loading());
    }

    private IEnumerator Loading()
    {
        operation = SceneManager.LoadSceneAsync(NextName);
        // With progress on, activation waits until the bar reaches 100%. Unity holds progress at
        // 0.9 while activation is off, hence the 0.9 check in Update.
        operation.allowSceneActivation = !_progress;
        yield return operation;
    }

	void Update()
	{
        if (operation == null) return;
        targetValue = operation.progress;
        if (operation.progress >= 0.9f)
        {
            targetValue = 1.0f; //进度到0.9后视为加载完成
        }
        if (index != targetValue)
        {
            // Eases rather than jumps, e.g. index 0.5, target 1 and deltaTime 0.02 give 0.51.
            index = Mathf.Lerp(index, targetValue, Time.deltaTime * speed); //插值  
        }

        // The ease alone only approaches the target, so this snap is what lets index reach exactly
        // 1, and activation below needs its integer part to be 1.
        if (Mathf.Abs(index - targetValue) <= 0.01f)
        {
            index = targetValue;
        }
        //用字符串显示百分比  
        jindu.text = ((int)(index * 100)).ToString() + "%";
        //最后把百分比设为100；  
        if ((int)index == 1)
        {
            operation.allowSceneActivation = true;
        }
	}
}
