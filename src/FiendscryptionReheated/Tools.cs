/*
 * Loads PNG images embedded in this assembly as textures or sprites for the plugin's cards, sigils
 * and tribes, resolving the assembly once and caching it.
 */
using System;
using System.Reflection;
using InscryptionAPI.Helpers;
using UnityEngine;
using DiskCardGame;

namespace FiendscryptionReheated
{
	public class Tools
    {
        public static Assembly _assembly;
        /// <summary>
        /// Resolved on first use and then reused.
        /// </summary>
        public static Assembly CurrentAssembly => _assembly ?? (_assembly = Assembly.GetExecutingAssembly());



        public static Texture2D LoadTexture(string name)
        {
            if (name == null)
            {
                return null;
            }
            // Appends .png only if it is missing: FF_Eternal becomes FF_Eternal.png, and
            // FF_Eternal.png stays as it is.
            return TextureHelper.GetImageAsTexture(name + (name.EndsWith(".png") ? "" : ".png"), CurrentAssembly);
        }

        public static Sprite LoadSprite(string name)
        {
            if (name == null)
            {
                return null;
            }
            // Applies the same name rule, then converts the texture to a sprite, passing null as
            // the second argument.
            return TextureHelper.ConvertTexture(TextureHelper.GetImageAsTexture(name + (name.EndsWith(".png") ? "" : ".png"), CurrentAssembly), null);
        }
    }
}
