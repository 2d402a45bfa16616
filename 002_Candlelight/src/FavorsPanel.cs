/*
 * Empty panel type that takes all its show and hide behaviour from SocialWindowPanel.
 */
using UnityEngine;

public class FavorsPanel : SocialWindowPanel
{
}
