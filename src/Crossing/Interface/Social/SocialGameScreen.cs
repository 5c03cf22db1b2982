/*
 * Empty menu screen that SocialMenu.Hide switches to; it adds no behaviour of its own.
 */
using cydarel.Interface;

using UnityEngine;
using UnityEngine.UI;

namespace Crossing.Interface.Social
{
    public class SocialGameScreen : MenuScreen
    {
    }
}
