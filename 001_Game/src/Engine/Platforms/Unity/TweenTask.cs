/*
 * Wraps a DOTween Tweener as an ITask that is driven by hand: the constructor pauses it, each
 * Execute moves it forward, and status kills it and reports End once it completes.
 */
using UnityEngine;
using DG.Tweening;
using Engine.Common;

namespace Engine.Platforms.Unity {
public class TweenTask : ITask
{
    Tweener _tweener;
    float _pos;

    //priority プロパティはITaskから必ず実装すること。
    public int priority
    {
        get;
        private set; //private set とすると、TweenTask 内できちんと編集しているか確認しやすい。
    }

    public TweenTask(Tweener tweener)
    {
        _tweener = tweener;
        //Tweenerを「手動再生」用にする。
        _tweener.Pause();
        _pos =  _tweener.fullPosition;
    }

    ~TweenTask()
    {
        if(_tweener != null)
        {
            _tweener.Play();
            _tweener.Kill();
        }
    }

    public TaskStatus status
    {
        get{
            if (_tweener.IsComplete())
            {
                _tweener.Kill();
                _tweener = null;

                return TaskStatus.End;
            }
            else
                return TaskStatus.Execute;
        }
    }

    public void Execute()
    {
        if (_tweener == null || !_tweener.IsActive())
            return;
        
        // Advances by smoothDeltaTime scaled by the tween's own timeScale, e.g. 0.016 with
        // timeScale 2 adds 0.032 per call; Goto jumps the paused tween to that position.
        _pos += Time.smoothDeltaTime * _tweener.timeScale;
        _tweener.Goto(_pos);
    }
}
}
