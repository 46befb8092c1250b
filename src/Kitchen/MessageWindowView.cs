/*
 * Lists the inbox messages as copies of an item prefab under the content transform and destroys an
 * item once its message is taken. The close button closes with level 0.
 */
using System.Collections.Generic;
using Engine;
using UnityEngine;
using utils;
using Zenject;

namespace Kitchen
{
    public class MessageWindowView : MonoBehaviour, IWindowView
    {
        [Inject]
        private readonly DiContainer _container;

        [SerializeField]
        private Transform _content;

        [SerializeField]
        private MessageItemView _itemPrefab;

        private IMessageWindowPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IMessageWindowPresenter)presenter;
        }

        public void showMessages(List<MMessage> messages)
        {
            foreach (var message in messages)
            {
                // Instantiating through the Zenject container lets the container inject into the
                // new item, which plain Instantiate would not do.
                var item = _container.InstantiatePrefab(_itemPrefab.gameObject).GetComponent<MessageItemView>();
                // Each item is named after its message id, so id 42 gives message42.
                item.name = "message" + message.id;
                item.transform.SetParent(_content, false);
                item.setData(message);
            }
        }

        public void removeMessage(MessageItemView item)
        {
            Destroy(item.gameObject);
        }

        public void closePressed()
        {
            _presenter.closePressed(0);
        }
    }
}
