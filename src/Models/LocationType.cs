/*
 * Location types with explicit values zero to three; none is the default.
 */
namespace Models
{
    public enum LocationType {
		none = 0,
		burn = 1,
		trash = 2,
		clientLeave = 3
	}

}
