/*
 * Window of the new technics. Its new_item list is static, so all instances share it and it
 * outlives each window.
 */
using System.Collections.Generic;
using System.Xml;
using Engine;

namespace Kitchen
{
    public class NewTechnicsWindow : Window
    {
        public static List<XmlNode> new_item = new List<XmlNode>();

        public NewTechnicsWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
