/*
 * RepeatListTest fills a LoopScroll with the values 0 and 1 and binds each view's name and label
 * to its value. On every scroll update it presses the right arrow. Node<T> holds a value and a
 * link to the next node. RepeatList<T> wraps a list with a current position, wrap-around previous
 * and next items, and an endless enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Test.Scene
{
    public class RepeatListTest : MonoBehaviour
    {
        [SerializeField] private UITexture _texture;
        [SerializeField] private LoopScroll _scroll;
        private TaskExecutor _executor;

        private List<int> list;
        // Start is called before the first frame update
        void Start()
        {
            // Initialize runs as a coroutine task inside a serial task; Update advances the
            // executor one step per frame.
            _executor = new TaskExecutor();
            var task = new SerialExecutableTask();
            task.AddTask(new CoroutineTask(Initialize()));
            _executor.AddTask(task);
        }

        // Update is called once per frame
        void Update()
        {
            if (_executor != null)
            {
                _executor.Execute();
            }
        }

        IEnumerator Initialize()
        {
            list = new List<int>();
            // Produces list = [0, 1].
            for (var i = 0; i < 2; i++)
            {
                list.Add(i);
            }


            // For each view the bound value becomes both the GameObject name and the label text,
            // and a tap handler that logs "ontap" is added.
            _scroll.Show(list, (view, records) =>
            {
                view.name = records.ToString();

                var label = view.gameObject.GetComponentInChildren<UILabel>();
                label.text = records.ToString();
                view.tappedAction += (obj) =>
                {
                    Debug.Log("ontap");
                };

            });
            _scroll.loopSpan = 2;
            // Each time the scroll raises onUpdate it is advanced one step right.
            _scroll.onUpdate += () =>
            {
                _scroll.RightArrowPress(null);
            };

            _scroll.Select(2);

            yield return null;
        }
    }

    public class Node<T>
    {
        T val;
        Node<T> next;

        internal Node(T val, Node<T> next)
        {
            this.val = val;
            this.next = next;
        }

        public T Value
        {
            get => val;
            set => val = value;
        }

        public Node<T> Next
        {
            get => next;
            // Only code in the same assembly can relink a node, while Value can be set from
            // anywhere.
            internal set => next = value;
        }
    }

    public class RepeatList<T> : IRepeatList<T>
    {

        protected List<T> _list;
        /// <summary>
        /// Changed by the enumerator as it walks the list; it starts at 0.
        /// </summary>
        int _currentIndex;//現在位置
        /// <summary>
        /// Taken once in the constructor, so later changes to the list's size are not reflected in
        /// prevItem or nextItem.
        /// </summary>
        int _itemCount;//列数

        /// <summary>
        /// Keeps the given list itself, not a copy. With an empty list, currentItem throws because
        /// index 0 is out of range.
        /// </summary>
        public RepeatList(List<T> reel)
        {
            this._list = reel;
            this._currentIndex = 0;
            this._itemCount = _list.Count;
        }

        public int currentIndex
        {
            get { return _currentIndex; }
        }

        public int itemCount
        {
            get { return _itemCount; }
        }

        public T currentItem
        {
            get
            {
                return _list[_currentIndex];
            }
        }

        public T prevItem
        {
            get
            {
                // Wraps around. With 3 items, index 0 gives prev = _list[2] and index 2 gives next
                // = _list[0]. With 1 item, prev and next are both that item.
                if (0 == _currentIndex)
                {
                    return _list[_itemCount - 1];
                }
                return _list[_currentIndex - 1];
            }
        }

        public T nextItem
        {
            get
            {
                if ((_itemCount - 1) == _currentIndex)
                {
                    return _list[0];
                }
                return _list[_currentIndex + 1];
            }
        }

        /// <summary>
        /// Cycles 0..Count-1 forever and moves _currentIndex as it goes, so enumerating changes
        /// currentItem. A foreach must break out itself. With an empty list the loop never yields
        /// and never returns.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            while (true)
            {
                for (var i = 0; i < _list.Count; i++)
                {
                    _currentIndex = i;
                    Debug.Log(_currentIndex);
                    yield return currentItem;
                }
            }
        }

        public T GetItem(int index)
        {
            Debug.Log(index);
            // Out-of-range indexes such as -1 or Count return default(T) instead of throwing: 0
            // for int, null for reference types.
            if ((0 <= index) && (_list.Count > index))
            {
                return _list[index];
            }
            return default(T);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
