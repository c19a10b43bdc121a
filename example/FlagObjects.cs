// The host's part for the flag-driven field objects placed from Resources/FlagObjects/ (flag rotaters, step animation
// controllers, animator controllers, floor switches, SpriteStudio objects, item pots, fairy spots, tablets, scroll mode
// changers, grail cancellers, equipment seals, ambient sounds, fog controllers, spear throwers, gas fields, trap floors,
// camera effects, spindle switches, reverse gates): the report of the step, animation and state each shows, the item
// pot flags written, the fairies out, a tablet's unread glow, the rooms' scroll modes, whether the grail is cancelled,
// the equipment seal level, what the ambient sound players play, the fog's colour, the thrown shots, the gas clouds'
// states, the bloom and tone of a camera effect and whether the field is flipped.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static partial class GameHost
{
    /// <summary>
    /// The private phaseNo of FlagRotaterScript and nowAnime of StepAnimationController are read by
    /// reflection; the boxed values go straight into the report text through string concatenation.
    /// </summary>
    static readonly FieldInfo rotaterPhase = typeof(FlagRotaterScript).GetField("phaseNo", BindingFlags.NonPublic | BindingFlags.Instance);
    static readonly FieldInfo stepNow = typeof(StepAnimationController).GetField("nowAnime", BindingFlags.NonPublic | BindingFlags.Instance);

    /// <summary>
    /// Report calls this after ReportJormungand and before ReportFight. Each kind of flag object
    /// found in the loaded scenes adds its own lines. A kind with no instance adds nothing.
    /// </summary>
    static void ReportFlagObjects(StringBuilder sb)
    {
        L2Base.L2System sys = Object.FindObjectOfType<L2Base.L2System>();
        // Nothing is reported until both the system and its player exist, so the later calls to
        // sys.getPlayer() and getL2SystemCore() need no checks of their own.
        if (sys == null || sys.getPlayer() == null) return;
        foreach (FlagRotaterScript r in Object.FindObjectsOfType<FlagRotaterScript>())
            sb.AppendLine("rotater: state " + EnemyState(r) + ", phase " + rotaterPhase.GetValue(r));
        foreach (StepAnimationController s in Object.FindObjectsOfType<StepAnimationController>())
        {
            // Each step contributes its waiting, next and back state names, and empty names are
            // dropped. Distinct makes AnimationName test each state once; it returns the first
            // name that layer 0's current state matches, or "-" when none does.
            IEnumerable<string> names = s.animeSteps.SelectMany(a => new[] { a.waitingState, a.nextAnimeState, a.backAnimeState }).Where(n => n != "");
            sb.AppendLine("step animation: step " + stepNow.GetValue(s) + ", state " + EnemyState(s) + ", animation "
                + AnimationName(s.GetComponentInChildren<Animator>(), names.Distinct().ToArray()));
        }
        // Objects without an Animator on the same GameObject are skipped, since AnimationName
        // reads the animator's state without a null check. Only the controller's non-empty state
        // names are offered to it.
        foreach (AnimatorController a in Object.FindObjectsOfType<AnimatorController>())
            if (a.GetComponent<Animator>() != null)
                sb.AppendLine("animator " + a.name + ": state " + EnemyState(a) + ", animation "
                    + AnimationName(a.GetComponent<Animator>(), new[] { a.startState, a.actionState, a.finishedState, a.resetState }.Where(n => n != "").ToArray()));
        foreach (FloorSwitch f in Object.FindObjectsOfType<FloorSwitch>())
            sb.AppendLine("floor switch: " + AnimationName(f.GetComponent<Animator>(), "InitState", "FloorSwitchDown", "ActivatedState", "FloorSwitchUp"));
        foreach (TrapFloor t in Object.FindObjectsOfType<TrapFloor>())
            sb.AppendLine("trap floor: " + AnimationName(t.GetComponent<Animator>(), t.initStateName, t.openStateName, t.closeStateName,
                t.endStateName, t.offStateName, t.onStateName, t.disableStateName));
        // BloomOptimized must sit on the effect's own object, and Tonemapping on its target
        // layer's extra camera. The tone is the remap curve's key values joined by spaces, so keys
        // at 0 and 1 give "0 1".
        foreach (CameraEffectAnimator c in Object.FindObjectsOfType<CameraEffectAnimator>())
        {
            UnityStandardAssets.ImageEffects.BloomOptimized bloom = c.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>();
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "camera effect: bloom threshold {0:0.###}, intensity {1:0.###}, blur {2:0.###} x{3}; tone {4}; ext camera {5}",
                bloom.threshold, bloom.intensity, bloom.blurSize, bloom.blurIterations,
                string.Join(" ", c.targetLayer.extCamera.GetComponent<UnityStandardAssets.ImageEffects.Tonemapping>().remapCurve.keys.Select(k => k.value.ToString("0.###", CultureInfo.InvariantCulture))),
                c.targetLayer.isExtCameraActive() ? "on" : "off"));
        }
        // The weight counts as shown while at least one of the switch's spindle meshes is enabled.
        foreach (SpindleSwitchScript t in Object.FindObjectsOfType<SpindleSwitchScript>())
            sb.AppendLine("spindle switch: " + AnimationName(t.GetComponent<Animator>(), "InitState", "SpindleSwitchDown", "SpindleSwitchExDown",
                "ActivatedState", "SpindleSwitchUp") + ", weight " + (t.spindleMeshes.Any(m => m.enabled) ? "shown" : "hidden"));
        foreach (SpriteStudioObject o in Object.FindObjectsOfType<SpriteStudioObject>())
        {
            Script_SpriteStudio_PartsRoot root = o.GetComponentInChildren<Script_SpriteStudio_PartsRoot>();
            // A name is added only when a parts root exists and its AnimationNo indexes
            // ListInformationPlay; otherwise the line holds just the state.
            bool named = root != null && root.AnimationNo < root.ListInformationPlay.Length;
            sb.AppendLine("sprite object: state " + EnemyState(o) + (named ? ", animation " + root.ListInformationPlay[root.AnimationNo].Name : ""));
        }
        // Tablets without a light particle are left out of the report.
        foreach (ScanSymbolScript t in Object.FindObjectsOfType<ScanSymbolScript>())
            if (t.lightParticle != null) sb.AppendLine("tablet " + t.name + ": glow " + (t.lightParticle.gameObject.activeSelf ? "on" : "off"));
        foreach (EnvSEPlayer e in Object.FindObjectsOfType<EnvSEPlayer>())
        {
            AudioSource source = e.GetComponent<AudioSource>();
            // An ambient player whose AudioSource has no clip adds no line; one with a clip
            // reports either its playing clip or silent.
            if (source.clip != null) sb.AppendLine("env se " + e.name + ": " + (source.isPlaying ? "playing " + source.clip.name + (source.loop ? ", loop" : "") : "silent"));
        }
        foreach (FogBoxControllerScript f in Object.FindObjectsOfType<FogBoxControllerScript>())
            if (f.FogColorController != null)
                sb.AppendLine("fog " + f.name + ": " + (f.isFogActive() ? "on" : "off") + ", colour " + f.FogColorController.mixColor);
        // The shots listed are every StraightParticleBullet in the scene, by x position. With two
        // throwers, both lines list the same shots.
        foreach (NageyarikunScript n in Object.FindObjectsOfType<NageyarikunScript>())
            sb.AppendLine("spear thrower: state " + EnemyState(n) + ", shots out " + string.Join(", ", Object.FindObjectsOfType<StraightParticleBullet>()
                .Select(b => "x " + b.transform.position.x.ToString("0.#", CultureInfo.InvariantCulture))));
        // All gas clouds share one line, each given by its state number in the order
        // FindObjectsOfType returns them.
        ExplodeGusScript[] clouds = Object.FindObjectsOfType<ExplodeGusScript>();
        if (clouds.Length > 0)
            sb.AppendLine("gas clouds: " + string.Join(", ", clouds.Select(c => "state " + EnemyState(c))));
        // The camera turn is the main layer camera's local x rotation in degrees; a field turned
        // upside down would read 180.
        if (Object.FindObjectOfType<F07ReverseGate>() != null)
        {
            BGScrollSystem scroll = sys.getL2SystemCore().ScrollSystem;
            sb.AppendLine("reverse gate: field " + (scroll.roomSetter.VFlip ? "flipped" : "upright") + ", camera turned "
                + scroll.mainLayer.myCamera.transform.localRotation.eulerAngles.x.ToString("0.#", CultureInfo.InvariantCulture));
        }
        if (!sys.getHolyLive()) sb.AppendLine("grail: cancelled");
        if (sys.getPlayer().getEquipmentSealLevel() > 0) sb.AppendLine("equipment seal: level " + sys.getPlayer().getEquipmentSealLevel());
        // Room scroll modes are listed only when a scrolling mode changer is present, and then for
        // every RoomProperty in the scene.
        if (Object.FindObjectOfType<ScrollingModeChangerScript>() != null)
            sb.AppendLine("rooms: " + string.Join(", ", Object.FindObjectsOfType<RoomProperty>().Select(r => r.name + " " + (r.Scrolling ? "scrolling" : "fixed"))));
        List<L2Flag.L2FlagBase> pots;
        // The item pot sheet is looked up by its name, and a negative result means no such sheet.
        // A line is added only when at least one pot flag is non-zero, and it names just those
        // flags.
        if (sys.getFlagSys().getSheetData("21itempot", out pots) >= 0 && pots.Any(f => f.flagValue != 0))
            sb.AppendLine("pot flags: " + string.Join(", ", pots.Where(f => f.flagValue != 0).Select(f => f.flagName + " " + f.flagValue)));
        foreach (FairyBaseScript f in Object.FindObjectsOfType<FairyBaseScript>())
            sb.AppendLine("fairy: " + f.GetType().Name);
        // The fairy star line reads the system core's state, not the star object itself.
        if (Object.FindObjectOfType<FairyStarScript>() != null)
            sb.AppendLine("fairy star: " + (sys.getL2SystemCore().isFairyStarActive() ? "active" : "resting"));
    }
}
