// 关卡名称 = 关卡预制体名，(int)+1 为关卡号
public enum MissionName
{
    /// <summary>
    /// Mission1 is 0 and Mission24 is 23, giving mission numbers 1 to 24.
    /// </summary>
    Mission1, Mission2, Mission3, Mission4, Mission5, Mission6, Mission7, Mission8,
    Mission9, Mission10, Mission11, Mission12, Mission13, Mission14, Mission15, Mission16,
    Mission17, Mission18, Mission19, Mission20, Mission21, Mission22, Mission23, Mission24,
}
