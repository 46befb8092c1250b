/*
 * Holds flags sent with game change events; SoundController reads only lose.
 */
namespace sound
{
    public class SoundVO
    {
        public bool shop;
        public bool ingame;
        public bool training;
        public bool lose;
    }
}
