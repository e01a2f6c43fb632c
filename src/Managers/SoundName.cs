// 音效名称 = sounds 包中的音频名
public enum SoundName
{
    /// <summary>
    /// Bgm_Normal is 0, the value an unset SoundName field holds.
    /// </summary>
    Bgm_Normal,
    /// <summary>
    /// effect_button is what WindowBase.Btn_CloseWindow plays through SoundManager.PlayEffect
    /// before closing its window.
    /// </summary>
    effect_button, effect_success, effect_failed, effect_use, effect_pickup, effect_light, effect_fall, effect_wind,
    effect_bigmom, effect_dogcry, effect_Attack, effect_BeatMouse, effect_CarBrake, effect_CarStart, effect_Chicken,
    effect_ChickenHurt, effect_Colours, effect_Dog, effect_DoorOpen, effect_DrinkWater, effect_FastSound, effect_FlyFire,
    effect_GlassBroken, effect_Impact, effect_Man, effect_ManCry, effect_ManDisappoint, effect_ManDrop,
    effect_ManStairsTired, effect_ManSucces, effect_ManSurprise, effect_ManTired, effect_ManTrip, effect_Motor,
    effect_MotorHonk, effect_MouseMove, effect_PlantBreak, effect_PorterAngry, effect_PorterSmoke, effect_StoneSmash,
    effect_Stretch, effect_WomanAngry, effect_ZombieAttack,
}
