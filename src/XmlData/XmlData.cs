// The namespace IngameBoosterPanel.cs imports (using XmlData;); no type of it is used.
namespace XmlData
{
}
