/*
 * Drives 17 line effects, one per line canvas. Each canvas gets a Fromation_HeroLineNode during
 * Awake, and nodelist keeps them in canvas order 1 to 17. setLineData compares new values against
 * the last ones it applied and touches only lines that differ. OpenPoint and CloseAll act on nodes
 * directly. ResetEffect switches any line still in its first animation to the steady variant.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fromation_HeroLine : MonoBehaviour {

    List<Fromation_HeroLineNode> nodelist = new List<Fromation_HeroLineNode>();
    /// <summary>
    /// The last value setLineData applied per line, where 0 means no effect. It starts as 17 zeros.
    /// </summary>
    List<int> linedatalist = new List<int>();

    public Canvas canvas_line1 { get; set; }
    public Canvas canvas_line2 { get; set; }
    public Canvas canvas_line3 { get; set; }
    public Canvas canvas_line4 { get; set; }
    public Canvas canvas_line5 { get; set; }
    public Canvas canvas_line6 { get; set; }
    public Canvas canvas_line7 { get; set; }
    public Canvas canvas_line8 { get; set; }
    public Canvas canvas_line9 { get; set; }
    public Canvas canvas_line10 { get; set; }
    public Canvas canvas_line11 { get; set; }
    public Canvas canvas_line12 { get; set; }
    public Canvas canvas_line13 { get; set; }
    public Canvas canvas_line14 { get; set; }
    public Canvas canvas_line15 { get; set; }
    public Canvas canvas_line16 { get; set; }
    public Canvas canvas_line17 { get; set; }

    void Awake() {

        ViewMapping.mapping(this, gameObject);
        nodelist.Add(canvas_line1.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line2.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line3.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line4.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line5.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line6.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line7.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line8.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line9.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line10.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line11.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line12.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line13.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line14.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line15.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line16.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line17.gameObject.AddComponent<Fromation_HeroLineNode>());

        //初始化line数据
        linedatalist.Clear();
        for (int i = 0; i < 17; i++) {
            linedatalist.Add(0);
        }
    }

    /// <summary>
    /// Leaves linedatalist untouched, so a later setLineData acts only on entries that differ from
    /// the data it last applied.
    /// </summary>
    public void CloseAll() {
        for (int i = 0; i < nodelist.Count; i++) {
            nodelist[i].removeEffect();
        }
    }

    /// <summary>
    /// Positions are 1-based and anything outside 1 to 17 is ignored. For example, p = 17 drives
    /// nodelist[16].
    /// </summary>
    public void OpenPoint(int p, int type) {
        if (p < 1) { return;}
        if (p > 17) { return; }
        Fromation_HeroLineNode temp = nodelist[p - 1];
        temp.addEffect(type);
    }

    /// <summary>
    /// Entry i drives line i + 1. If data is shorter than 17, the remaining lines keep their
    /// current state.
    /// </summary>
    public void setLineData(List<int> data,bool tween) {
        for (int i = 0; i < data.Count; i++) {
            if (linedatalist[i] != data[i]) {
                // A value of 0 removes the effect. Any other value becomes the effect type, and
                // tween decides whether the transition animation plays first.
                if (data[i] == 0) {
                    nodelist[i].removeEffect();
                }
                else {
                    nodelist[i].addEffect(data[i], tween);
                }
            }
            linedatalist[i] = data[i];
        }
    }

    /// <summary>
    /// Only effects with effecttype 1, the ones with an end event, are replaced, using the steady
    /// variant of the node's current type.
    /// </summary>
    public void ResetEffect() {
        for (int i = 0; i < nodelist.Count; i++) {
            if (nodelist[i].effect != null) {
                if (nodelist[i].effect.effecttype == 1) {
                    nodelist[i].removeEffect();
                    nodelist[i].createEffect(2, true);
                }
            }
        }
    }

}
