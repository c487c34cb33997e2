/*
 * One line position: it tracks the current effect and its type, replaces the effect when the type
 * changes, and chains each ending transition effect into the steady variant.
 */
using UnityEngine;

public class Fromation_HeroLineNode : MonoBehaviour {
    public Fromation_HeroLineEffect effect;
    public int type = 1;

    public void addEffect(int type, bool isChange = true) {
        if (effect != null) {
            // Asking again for the type already shown does nothing.
            if (this.type == type) {
                return;
            }
        }
        removeEffect();
        this.type = type;
        createEffect(1, isChange);
    }

    public void removeEffect() {
        if (effect != null) {
            GameObject.Destroy(effect.gameObject);
            effect.action = null;
            // Clearing action and setting isdelete keep an end event that fires before the
            // deferred Destroy from spawning a replacement.
            effect.isdelete = true;
            effect = null;
        }
    }

    public void createEffect(int index,bool isChange = true) {
        string path = string.Empty;
        // For type 3, this creates "FromationEffect_e3" and then "FromationEffect_s3" when it
        // ends. With isChange false, it goes straight to "_s3".
        if (index == 1 && isChange) {
            path = "UIRes/formation/FromationEffect_e" + type;
        } else {
            path = "UIRes/formation/FromationEffect_s" + type;
        }
        effect = Unit.CreateSimplePrefab<Fromation_HeroLineEffect>(path);
        if (effect == null) {
            return;
        }
        effect.transform.SetParent(this.transform);
        var temp = effect.gameObject.GetComponent<RectTransform>();
        temp.sizeDelta = new Vector2(1, 1);
        temp.anchoredPosition = new Vector2(0, 0);
        temp.localScale = new Vector3(1, 1, 1);
        temp.localRotation = new Quaternion();
        effect.action = () => {
            createEffect(2);
        };
    }

}
