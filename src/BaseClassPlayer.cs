/*
 * Serializable data holder for a character's name, level, experience, health, mana, gender,
 * attributes and unspent points. The Header attributes only group the fields in the Unity
 * inspector, and every value starts at zero or the first enum member.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
    public class BaseClassPlayer
    {
        [Header("PlayerBasicInfo")]
        public string nickName;
        public int currentLevel = 0;
        public int currentXP = 0;

        [Header("HP/MANA")]
        public int cur_health;
        public int max_healtth;
        public int cur_mana;
        public int max_mana;

        public enum genders
        {
            MALE,
            FEMALE
        };
        [Header("Gender")]
        public genders gender;

        [Header("Stats")]
        public int strength = 0;
        public int endurance = 0;
        public int agility = 0;
        public int wisdown = 0;
        public int intelligence = 0;
        [Header("Skills")]
        public int statPoints = 0;
        public int skillPoints = 0;

    }
