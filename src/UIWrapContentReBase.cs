/// <summary>The wrap content of the book lists; the lists read its item size to clip their rows.</summary>
public class UIWrapContentReBase : UIWrapContent
{
}
