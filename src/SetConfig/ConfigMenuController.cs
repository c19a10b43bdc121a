/*
 * Holds the configuration menu's scene references (main and sub panels, cursors, arrows, texts and
 * reset objects) as public serialized fields, and converts a volume setting into an audio mixer
 * level. SetVolume reaches the mixer through the system object passed in, writing one exposed
 * parameter per channel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SetConfig;

public class ConfigMenuController : MonoBehaviour
{
    public RectTransform MainBase;
    public RectTransform[] HelpBar;
    public MenuSelectArrow[] M_ArrowL;
    public MenuSelectArrow[] M_ArrowR;
    public TextMeshProUGUI[] M_Text;
    public RectTransform M_Cursol;
    public RectTransform M_CursolS;
    public RectTransform M_CursolM;
    public CanvasGroup CavGroup;

    public RectTransform SubBase;
    public RectTransform[] VolSlider;
    public RectTransform ImageKey;
    public RectTransform ImagePad;

    public RectTransform ImageSys;
    public MenuSelectArrow S_ArrowL;
    public MenuSelectArrow S_Arrowr;
    public RectTransform SubCursol;
    public TextMeshProUGUI SubHeadText;
    public TextMeshProUGUI[] SubText;
    public TextMeshProUGUI[] SysSubText;
    public RectTransform frameConfig;

    public RectTransform frameSystemConfig;

    public RectTransform SystemTextImage;
    public RectTransform TextBaseConfig;
    public RectTransform TextBaseSystemConfig;
    public TextMeshProUGUI[] SystemText;
    public TextMeshProUGUI InfoTextSys;

    public GameObject GameConfigBlack;

    public GameObject TitleConfigBlack;

    public GameObject[] Config_Reset;
}
namespace SetConfig
{
    public class ConfigSetVolume
    {
        /// <summary>
        /// Overwritten on every SetVolume call and shared by all callers, so it always refers to
        /// the system passed most recently.
        /// </summary>
        static L2Base.L2System sys;
        public static void SetVolume(VolumeNum no, float volume, L2Base.L2System l2sys)
        {
            sys = l2sys;
            // Values below 1 become 0, which the subtraction below turns into -100. Any other
            // value becomes 0.6 × volume − 60: 100 gives 0, and 50 gives −30.
            if (volume < 1.0f) { volume = 0; }
            else
            {
                volume *= 0.6f;
                volume += 40f;
            }
            volume -= 100f;

            // Only these three channels are handled; any other VolumeNum value leaves the mixer
            // unchanged.
            switch (no)
            {
                case VolumeNum.VolumeBGM:
                    sys.getL2SystemCore().musicManager.masterMixer.SetFloat("MusicMasterVolume", volume);
                    break;
                case VolumeNum.VolumeSE:
                    sys.getL2SystemCore().musicManager.masterMixer.SetFloat("SoundEffectMasterVolume", volume);
                    break;
                case VolumeNum.VolumeENVIRONMENT:
                    sys.getL2SystemCore().musicManager.masterMixer.SetFloat("EnvironmentalMasterVolume", volume);
                    break;
            }



        }
    }
}
