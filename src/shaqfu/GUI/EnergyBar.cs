/*
 * Shows an energy level as a row of graphics that each have an Animator. The first N animators get
 * IsActive true, where N is the energy's share of the row rounded down, and all of them get
 * AvatarIndex as "Shaqtus". The view refreshes on Start, OnEnable, Invalidate and a change of
 * AvatarIndex. Setting CurrentEnergy or MaxEnergy does not refresh it by itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.lordazo.shaqfu.GUI
{
    public class EnergyBar : MonoBehaviour
    {
        [SerializeField]
        private List<Graphic> _targetGraphics;

        private List<Animator> animators;

        public float CurrentEnergy
        {
            get;
            set;
        }

        public float MaxEnergy
        {
            get;
            set;
        }

        private int avatarIndex;

        public int AvatarIndex
        {
            set
            {
                // Setting the same index again does not refresh the view.
                if (value == avatarIndex) return;
                avatarIndex = value;
                Invalidate();
            }
            get { return avatarIndex; }
        }

        public void Invalidate()
        {
            UpdateVisuals();
        }

        // Use this for initialization
        public void Start()
        {
            UpdateVisuals();
        }

        public void OnEnable()
        {
            UpdateVisuals();
        }

        private void UpdateVisuals()
        {
            if(null == animators)
            {
                // The animators are collected once, in the order of _targetGraphics; a graphic
                // without an Animator gives a null entry.
                animators = new List<Animator>(_targetGraphics.Count);
                for(int i  = 0; i < _targetGraphics.Count; i++)
                {
                    var animator = _targetGraphics[i].gameObject.GetComponent<Animator>();
                    animators.Add(animator);
                }
            }

            for (int i = 0; i < animators.Count; i++)
            {
                int fillingCount = GetEnergyAmount(CurrentEnergy, MaxEnergy, animators.Count);
                bool isActive = (i < fillingCount);

                animators[i].SetBool("IsActive", isActive);
                animators[i].SetInteger("Shaqtus", this.AvatarIndex);
            }
        }

        public static int GetEnergyAmount(float value, float maxValue, int totalCount)
        {
            var percent = value / maxValue;

            // The cast drops the fraction: energy 7 of 10 on 5 graphics gives 3.5, so 3 are lit;
            // energy above the maximum gives more than the total, which lights every graphic.
            int result = (int) (percent * totalCount);
            return result;
        }
    }
}
