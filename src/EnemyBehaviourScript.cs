/*
 * Animator state behaviour that, on entering any state, caches the animated object's EnemyScript
 * once for subclasses to use.
 */
using UnityEngine;

public class EnemyBehaviourScript : StateMachineBehaviour
{
    protected EnemyScript enemy;
    public EnemyAnimationStates enemyStates;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (enemy == null)
        {
            enemy = animator.gameObject.GetComponent<EnemyScript>();
        }

    }
}
