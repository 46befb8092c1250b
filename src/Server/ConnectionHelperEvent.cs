/*
 * A delegate that carries whether a connection is present.
 */
namespace Server
{
	public delegate void ConnectionHelperEvent ( bool hasConnection);
}
