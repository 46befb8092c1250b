/*
 * String names for application-wide events such as game start and end, scene loading and income
 * collection. Each constant's value equals its own name, so comparing against the constant or
 * against the same literal string gives the same result.
 */
namespace app
{
    public class AppEvents
    {
        public const string CHECK_SHOP_BUTTON_ANIMATION = "CHECK_SHOP_BUTTON_ANIMATION";
        public const string INGAME_START = "INGAME_START";
        public const string INGAME_END = "INGAME_END";
        public const string MAP_NAVIGATOR_SHOW_PAGE = "MAP_NAVIGATOR_SHOW_PAGE";
        public const string STOP_ALL_SOUNDS = "STOP_ALL_SOUNDS";
        public const string RETRY_RECIPE = "RETRY_RECIPE";
        public const string EXIT_TRAINING_MODE = "EXIT_TRAINING_MODE";
        public const string SCENE_LOADING_START = "SCENE_LOADING_START";
        public const string SCENE_LOADING_FINISH = "SCENE_LOADING_FINISH";
        public const string BUILDING_COLLECT_INCOME = "BUILDING_COLLECT_INCOME";
    }
}
