// The namespace IChestWarningModel.cs imports (using xmlLib;); no type of it is used.
namespace xmlLib
{
}
