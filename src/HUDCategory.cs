/// <summary>
/// Which HUD state shows: loading, success or failure.
/// </summary>
public enum HUDCategory
{
    HUDCategoryNormal,  //loading
    HUDCategorySuccess, //成功
    HUDCategoryFail     //失败
}
