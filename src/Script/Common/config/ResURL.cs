/// <summary>
/// Folder prefixes under Resources that SoundManager joins with a sound name.
/// </summary>
public class ResURL
{
    public static string BgmSound = "Sound/Bgm/";
    public static string EffectSound = "Sound/Effect/";
}
