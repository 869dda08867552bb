/*
 * Inspector-editable cursor textures for the mouse-only control scheme, one per tool, hover target
 * or carried pickup, plus the distance that decides when it walks.
 */
using System;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Config
{
    [Serializable]
    public class MouseSpritesConfig
    {
        public Texture2D WistleSprite;

        public Texture2D TowelSprite;

        public Texture2D WalkSprite;

        [Space(10)]
        public Texture2D IceSprite;

        public Texture2D ExtinguisherSprite;

        public Texture2D SuperSoakerSprite;

        public Texture2D ParasolSprite;

        public Texture2D SunscreenSprite;

        /// <summary>
        /// Ground distance from the player beyond which the mouse-only scheme shows the walk cursor
        /// and moves the player forward.
        /// </summary>
        [Space(10)]
        [Range(0f, 15f)]
        public float ActionToolRadius;
    }
}
