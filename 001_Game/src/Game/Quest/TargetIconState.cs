/*
 * Value pair of an EnemyDirection and a back-attack flag, both set together by the constructor.
 */
using UnityEngine;
using DG.Tweening; 

namespace Game.Quest
{
    public struct TargetIconState
    {
        public EnemyDirection enemyDirection;
        public bool isBackAttack;

        public TargetIconState(EnemyDirection dir, bool isBack)
        {
            enemyDirection = dir;
            isBackAttack = isBack;
        }
    }
}
