/*
 * Pulses a "_Bright" value on a shared material applied to one image. showFaguang assigns the
 * material and starts at 1. advanceTime then raises the value to 1.5 and brings it back to 1.
 * After the second return it removes the material and may advance a new-player step.
 */
using UnityEngine;
using UnityEngine.UI;
using wage;

public class backImageShan
{

    public Image image;

    /// <summary>
    /// 0 means idle, 1 means rising, and 2 means falling.
    /// </summary>
    public int openstate = 0;
    int count = 0;
    Material material;

    float bright = 1f;

    public ModelData model = FrameCore.instance.Model.getModel<ModelData>();

    public void showFaguang(Image image)
    {
        this.image = image;
        if (material == null)
        {
            material = Resources.Load<Material>("Public/Shader/yizhuanback");
        }
        image.material = material;

        openstate = 1;
        bright = 1f;
        count = 0;

        material.SetFloat("_Bright", bright);
    }

    public void hideFaguang()
    {
        image.material = null;


        if (model.user.NewValue == 15005)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }

    }
    

    /// <summary>
    /// The value changes by 0.006 per time unit. With a time of 20 per tick it rises 0.12 per tick,
    /// so it reaches 1.5 on the fifth tick (1.6).
    /// </summary>
    public void advanceTime(int time)
    {
        switch (openstate)
        {
            case 1:
                bright += 0.006f * time;
                material.SetFloat("_Bright", bright);
                if (bright >= 1.5f)
                {
                    openstate = 2;
                }
                break;
            case 2:
                bright -= 0.006f * time;
                material.SetFloat("_Bright", bright);
                if (bright <= 1f)
                {
                    openstate = 1;
                    count++;
                    // The count first reaches 1 on the first return and 2 on the second, so the
                    // glow pulses twice before stopping.
                    if (count > 1)
                    {
                        openstate = 0;
                        hideFaguang();
                        
                    }
                }
                break;
        }
    }


}
