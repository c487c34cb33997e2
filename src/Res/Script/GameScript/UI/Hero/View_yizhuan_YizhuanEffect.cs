/*
 * Animates the four colored dots during a yizhuan. playYizhuan fades all the dots to transparent
 * over 0.5 seconds. It then redraws them from _vo, plays the hero's "yizhuan" action and spawns a
 * one-shot effect prefab. When that prefab ends, the hero switches to "tiao", the four dots are
 * queued, and action fires. advanceTime then reveals the queued dots one at a time in random
 * order, spawning a node for each that restores its opacity.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class YizhuanEffect : MonoBehaviour
{

    public Action action;

    public HeroGroup hero;
    HeroVO _vo;

    /// <summary>
    /// int.MaxValue means no reveal is pending. yizhuanEffectEnd sets it to 0 so the first dot
    /// appears on the next tick.
    /// </summary>
    int nexttime = int.MaxValue;

    /// <summary>
    /// Dots waiting to be revealed. When the list is empty, advanceTime does nothing.
    /// </summary>
    List<Image> imagelist = new List<Image>();

    public Image Image_dian1 { get; set; }
    public Image Image_dian2 { get; set; }
    public Image Image_dian3 { get; set; }
    public Image Image_dian4 { get; set; }

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
    }

    public void setHeroColor(HeroVO vo)
    {
        _vo = vo;
        Image_dian1.sprite = getArrowsSprite(vo.Color1);
        Image_dian2.sprite = getArrowsSprite(vo.Color2);
        Image_dian3.sprite = getArrowsSprite(vo.Color3);
        Image_dian4.sprite = getArrowsSprite(vo.Color4);
    }

    public void playYizhuan()
    {
        nexttime = int.MaxValue;
        yizhuan();
    }


    public void yizhuan()
    {
        DOTween.ToAlpha(() => { return Image_dian1.color; },
            (Color a) => { Image_dian1.color = a; }, 0, 0.5f);

        DOTween.ToAlpha(() => { return Image_dian2.color; },
            (Color a) => { Image_dian2.color = a; }, 0, 0.5f);
        
        DOTween.ToAlpha(() => { return Image_dian3.color; },
            (Color a) => { Image_dian3.color = a; }, 0, 0.5f);

        // Only the fourth fade carries the completion callback. All four fades share the same
        // duration.
        DOTween.ToAlpha(() => { return Image_dian4.color; },
            (Color a) => { Image_dian4.color = a; }, 0, 0.5f).onComplete = playYizhuanEffect;

    }

    void playYizhuanEffect()
    {
        // Rereads _vo, so new colors written to the same VO during the fade are shown.
        setHeroColor(_vo);

        hero.playAction("yizhuan", string.Empty);


        // If the prefab fails to load, yizhuanEffectEnd never runs and the dots stay transparent.
        yzxineffectNode effect = Unit.CreateSimplePrefab<yzxineffectNode>("UIRes/Hero/yizhuanEffect");
        if (effect != null)
        {
            effect.transform.SetParent(transform);
            effect.action = yizhuanEffectEnd;

            var rect = effect.gameObject.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(1f, 1f);
            rect.anchoredPosition = new Vector2(0, 0);
            rect.localScale = new Vector3(1f, 1f, 1f);
        }

        
    }

    void yizhuanEffectEnd()
    {
        hero.playAction("tiao", "Normal");
        nexttime = 0;
        imagelist.Add(Image_dian1);
        imagelist.Add(Image_dian2);
        imagelist.Add(Image_dian3);
        imagelist.Add(Image_dian4);
        if (action != null)
        {
            action();
        }
    }


    public void advanceTime(int time)
    {
        if (imagelist.Count == 0)
        {
            return;
        }

        nexttime -= time;
        if (nexttime < 0)
        {
            // The integer Random.Range excludes its upper bound, so the next reveal comes after 50
            // to 99 time units.
            nexttime = UnityEngine.Random.Range(50, 100);

            // Picks a random remaining dot, so the reveal order differs each time.
            int n = UnityEngine.Random.Range(0, imagelist.Count);
            Image Image_dian = imagelist[n];
            imagelist.RemoveAt(n);

            showPoint(Image_dian);
            
        }
    }


    void showPoint(Image Image_dian)
    {
        yzdianEffectNode point = Unit.CreateSimplePrefab<yzdianEffectNode>("UIRes/Hero/fangkuai1");
        if (point != null)
        {
            point.transform.SetParent(transform);
            // The spawned node restores this dot to full opacity when its animation ends.
            point.Image_dian = Image_dian;
            point.gameObject.GetComponentInChildren<Image>().sprite = Image_dian.sprite;
            var rect = point.gameObject.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(1f, 1f);
            rect.anchoredPosition = Image_dian.rectTransform.anchoredPosition;
            rect.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Keys 1 to 4 map to the blue, green, red and yellow sprites. Any other key gives null.
    /// </summary>
    Sprite getArrowsSprite(int key)
    {
        Sprite sprite = null;
        switch (key)
        {
            case 1:
                sprite = Assets.getSprite("assets/resources/uires/hero/blue.png");
                break;
            case 2:
                sprite = Assets.getSprite("assets/resources/uires/hero/green.png");
                break;
            case 3:
                sprite = Assets.getSprite("assets/resources/uires/hero/red.png");
                break;
            case 4:
                sprite = Assets.getSprite("assets/resources/uires/hero/yellow.png");
                break;
        }
        return sprite;
    }
}
