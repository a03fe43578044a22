/*
 * A static Prototype helper whose Test method returns a string joined from two literals.
 */
using UnityEngine;
namespace IxvaVo.Prototype {
    public static class ExtensionMethodExample
    {
        public static string Test( string inputstring ){
            return "f" + "hi";
        }
    }
}
