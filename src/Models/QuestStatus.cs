/*
 * Quest states numbered zero to three; NotActive is the default.
 */
namespace Models
{
    public enum QuestStatus 
    {
		NotActive		=	0,
		InProgress		=	1,
		Complete		=	2,
		Received		=	3
	}
}
