/*
 * Holds one public integer setting in a plain class.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace L2IO
{
    public class ConfigSystem
    {
        public int keyConfigver;

        /// <summary>
        /// Sets nothing, so keyConfigver keeps its default of zero.
        /// </summary>
        public ConfigSystem()
        {

        }
    }
}
