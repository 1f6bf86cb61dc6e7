// Stand-in for the publisher's UnitySDK log extension: page and position ids of the stay-page logs.
namespace UnitySDK.Scripts
{
    public static class MyExtension
    {
        public static class StayPageType
        {
            public const int Forage = 2;
        }

        public enum MyStayPositionType
        {
            Building,
        }
    }
}
