/*
 * Adds 1 to the chosen challenge stat when a collider tagged Ball hits this object, or when
 * ObjectDestroyed is called. With onlyOnce set, the first hit removes only this component, so
 * later hits count nothing.
 */
using UnityEngine;


namespace DailyChallenges
{
    public class UpdateStatOnCollision : MonoBehaviour
    {

        string tagToCheck = "Ball";
        int amountToUpdate = 1;
        public StatOptions statOption;
        public bool onlyOnce;

        void OnCollisionEnter(Collision collision)
        {
            if (collision.collider.tag == tagToCheck)
            {
                DailyChallengeManager.UpdateStat(statOption, amountToUpdate);
                if(onlyOnce)
                {
                    Destroy(this);
                }

            }
        }

        public void ObjectDestroyed()
        {
            DailyChallengeManager.UpdateStat(statOption, amountToUpdate);
        }


    }

}
