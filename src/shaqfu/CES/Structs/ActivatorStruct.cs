/*
 * Value records that each describe an entity to activate: a position, scale and rotation, an
 * entity name and an int ActivatedEntity. ActivatorStruct adds a custom gap.
 * AiAttackActivatorStruct adds initial-delay and delay parameter names, each with a float value.
 * ModSoundStruct ties a mod name to a uint sound id. Being structs, they are copied on assignment,
 * so changing a copy leaves the stored one unchanged.
 */
using com.lordazo.DRAROLOR.Utils.Pool;
using com.lordazo.shaqfu.CES.Components;

using UnityEngine;


namespace com.lordazo.shaqfu.CES.Structs
{
    public struct ActivatorStruct
    {
        public Vector3 Position;
        public Vector3 Scale;
        public Quaternion Rotation;

        public bool IsRotateChild;
        public float CustomGap;
        public string EntityName;

        public int ActivatedEntity;
    }

    public struct AiAttackActivatorStruct
    {
        public Vector3 Position;
        public Vector3 Scale;
        public Quaternion Rotation;

        public string EntityName;

        public int ActivatedEntity;

        public bool IsRotateChild;

        public string InitialDelayParam;

        public float InitialDelayValue;

        public string DelayParam;

        public float DelayValue;
    }

    public struct ModSoundStruct
    {
        public string modName;
        public uint SoundId;
    }
}
