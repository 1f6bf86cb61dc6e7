/*
 * Three enums for player appearance. PlyerClothConfEnum repeats the values 1 to 3 from
 * PlyerClothEnum and adds hair color, face skin and hair jewelry as 4 to 6.
 */
namespace PlayerSuitClothHelper
{
    public enum PlyerClothEnum
    {
        Hair = 1,
        Face = 2,
        Body = 3,
    };
    
    public enum PlyerClothConfEnum
    {
        Hair = 1,
        Face = 2,
        Body = 3,
        HairColor = 4,
        FaceSkin = 5,
        HairJewelry = 6,        
    };
    /// <summary>
    /// Man is 0, so it is also the default Gender.
    /// </summary>
    public enum Gender
    {
        
        Man = 0,
        Female = 1,
    }

}
