/*
 * Window subclass that only passes its model, view and presenter to the base Window constructor.
 */
using UnityEngine;
using Zenject;
using Engine;

namespace Kitchen
{
    public class LangsWindow : Window
    {

        public LangsWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter):base(model, view, presenter) {

        }
    }
}
