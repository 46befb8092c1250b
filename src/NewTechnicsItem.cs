/*
 * Collection item that sets its image from the "pic" attribute of an XML node, loaded as a Sprite
 * through the owning view's library.
 */
using kitchenLib.uiLib;
using UnityEngine;
using UnityEngine.UI;
using utils;

public class NewTechnicsItem : MonoBehaviour, Engine.Bindings.ICollectionItem
{
    public Image itemImage;
        
    public void init(object data, MonoBehaviour owner)
    {
        // The data must be an XmlNode, and the owner must be a NewTechnicsView.
        var dataXml = (System.Xml.XmlNode) data;
        itemImage.sprite = ItemIcon.getIcon(((Kitchen.NewTechnicsView) owner).library.createObject<Sprite>(XmlDataAdapter.attrAsString(dataXml, "pic")));
    }
}
