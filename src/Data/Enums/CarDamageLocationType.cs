/*
 * Places on a car where damage can be recorded, numbered from 1.
 */
namespace SolveVel.BlazorApp.Data.Enums
{
    public enum CarDamageLocationType
    {
        Front = 1,
        Back = 2,
        Top = 3,
        LeftFront = 4,
        LeftBack = 5,
        RightFront = 6,
        RightBack = 7
    }
}
