/*
 * Declares the setup hook and the lock flag that pooled objects expose to their pool.
 */
namespace Engine.Common
{
    //プールから呼ばれたときに使用
    public interface IPoolable
    {
        //初期化インタフェイス
        void Construction(params object[] args);

        //参照状態
        bool locked
        {
            get;
            set;
        }
    }
}
