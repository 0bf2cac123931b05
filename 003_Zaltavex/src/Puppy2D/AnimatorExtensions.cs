using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Zaltavex.Puppy2D
{
    //Extension methods for dealing with animations envolving Animator
    public static class AnimatorExtensions
    {
        //Waits for an animation to end and return a callback
        public static IEnumerator PlayWithOptions(this Animator animator, string animName, Action onComplete)
        {
            animator.Play(animName);
            float timer = 0;

            while (animator.GetCurrentAnimatorStateInfo(0).length > timer)
            {
                timer += Time.deltaTime;
                yield return null;
            }
            
            onComplete();
        }

        //Wait a delay and then plays an animation and calls a callback
        public static IEnumerator PlayWithOptions(this Animator animator, string animName, float delay, Action onComplete)
        {   
            yield return new WaitForSeconds(delay);

            animator.Play(animName);
            float timer = 0;

            while (animator.GetCurrentAnimatorStateInfo(0).length > timer)
            {
                timer += Time.deltaTime;
                yield return null;
            }
            
            onComplete();
        }

        //Wait for an animation to play with callback on update
        public static IEnumerator PlayWithOptions(this Animator animator, string animName, Action onUpdate, Action onComplete)
        {
            animator.Play(animName);
            float timer = 0;

            while (animator.GetCurrentAnimatorStateInfo(0).length > timer)
            {
                timer += Time.deltaTime;
                yield return null;
                onUpdate();
            }
            
            onComplete();
        }

        //Wait a delay and then plays an animation with callback on update
        public static IEnumerator PlayWithOptions(this Animator animator, string animName, float delay, Action onUpdate, Action onComplete)
        {   
            yield return new WaitForSeconds(delay);

            animator.Play(animName);
            float timer = 0;

            while (animator.GetCurrentAnimatorStateInfo(0).length > timer)
            {
                timer += Time.deltaTime;
                yield return null;
                onUpdate();
            }
            
            onComplete();
        }

        //Play a sequence of animations with a callback at the end
        public static IEnumerator PlayWithOptions(this Animator animator, IList<string> animations, Action onComplete)
        {   
            float timer = 0;
            foreach (string animName in animations)
            {
                animator.Play(animName);
                timer = 0;

                while (animator.GetCurrentAnimatorStateInfo(0).length > timer)
                {
                    timer += Time.deltaTime;
                    yield return null;
                }
            }

            onComplete();
        }

        //Play a sequence of animations with callbacks to events
        public static IEnumerator PlayWithOptions(this Animator animator, IList<string> animations, 
                                                 Action onStart, Action onStartEachAnimation, 
                                                 Action onCompleteEachAnimation, Action onComplete)
        {   
            float timer = 0;

            onStart();

            foreach (string animName in animations)
            {
                onStartEachAnimation();
                
                animator.Play(animName);
                timer = 0;

                while (animator.GetCurrentAnimatorStateInfo(0).length > timer)
                {
                    timer += Time.deltaTime;
                    yield return null;
                }
                onCompleteEachAnimation();
            }
            
            onComplete();
        }
    }
}
