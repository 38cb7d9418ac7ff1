/*
 * Forwards presses on skill buttons to the matching player's Q or E skill, chosen by the button's
 * GameObject name. A skill is triggered only when it reports itself available. The Player
 * components are looked up on each press until GameEngine has created the players, and are cached
 * after that.
 */
using UnityEngine;

public class SkillButtons : MonoBehaviour
{
    Player Player_1;
    Player Player_2;

	void OnPress(bool pressed)
    {
        // While GameEngine has no players yet, the references stay null, and presses for that
        // player do nothing.
        if(Player_1 == null && GameEngine.Player_1 != null)
        {
            Player_1 = GameEngine.Player_1.GetComponent<Player>();
        }
        if (Player_2 == null && GameEngine.Player_2 != null)
        {
            Player_2 = GameEngine.Player_2.GetComponent<Player>();
        }

        // Only the press-down event triggers a skill; the release event is ignored.
        if (pressed)
        {
            switch (gameObject.name)
            {
                case "Player_1_Q_Skill":
                    if (Player_1 != null && Player_1.Q_SkillAvailable)
                    {
                        Player_1.Q_Skill();
                    }
                    break;
                case "Player_1_E_Skill":
                    if (Player_1 != null && Player_1.E_SkillAvailable)
                    {
                        Player_1.E_Skill();
                    }
                    break;
                case "Player_2_Q_Skill":
                    if (Player_2 != null && Player_2.Q_SkillAvailable)
                    {
                        Player_2.Q_Skill();
                    }
                    break;
                case "Player_2_E_Skill":
                    if (Player_2 != null && Player_2.E_SkillAvailable)
                    {
                        Player_2.E_Skill();
                    }
                    break;
            }
        }
    }
}
