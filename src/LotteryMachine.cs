/*
 * Plays and resets the animations of a lottery machine: the machine's roll and hide, a ball that
 * is fetched, shaken and opened, and gold and silver tickets that slide in and back out. The reset
 * methods pose each Animation at time 0: they enable its state, sample it and disable it again.
 * This shows the clip's first pose without playing it.
 */
using UnityEngine;

public class LotteryMachine : MonoBehaviour 
{ 
    [SerializeField]
    Animation silverTicketAnim;

    [SerializeField]
    Animation goldTicketAnim;

    [SerializeField]
    Animation machineAnim;

    [SerializeField]
    Animation ballAnim;

    [SerializeField]
    GameObject[] ballHalves;
    
    void Start()
    {
        ResetTickets();
    }

    public void PlayAnimRoll()
    {
        machineAnim.Play("roll");
    }

    /// <summary>
    /// Halves 0 and 1 are shown for a silver ball and 2 and 3 for a gold one, so the array needs at
    /// least four entries.
    /// </summary>
    public void PlayGetBallAnim(bool isGold)
    {
        ballHalves[0].SetActive(!isGold);
        ballHalves[1].SetActive(!isGold);
        ballHalves[2].SetActive(isGold);
        ballHalves[3].SetActive(isGold);

        ballAnim.Play("get_ball");
    }

    public void PlayShakeBallAnim()
    {
        ballAnim.Play("ball_shake");
    }

    public void HideMachineAnim()
    {
        machineAnim.Stop("roll");
        machineAnim.Play("hide");
    }

    public void PlayOpenBallAnim()
    {
        // Stopping alone leaves the last shake pose; sampling time 0 returns the ball to rest
        // before the open clip plays.
        ballAnim.Stop("ball_shake");
        var anim = ballAnim["ball_shake"];
        anim.enabled = true;
        anim.time = 0;
        anim.weight = 1;
        ballAnim.Sample();
        anim.enabled = false;

        ballAnim.Play("open_ball");
    }
    public void PlayGoldTicketAnim()
    {
        goldTicketAnim.Play("ticket_in");
    }

    public void PlaySilverTicketAnim()
    {
        silverTicketAnim.Play("ticket_in");
    }

    public void HideGoldenTicketAnim()
    {
        // Plays the slide clip backwards from its end at 70% speed, which moves the ticket back
        // out.
        var anim = goldTicketAnim["ticket_move"];
        anim.speed = -0.7f;
        anim.time = anim.length;
        anim.weight = 1.0f;
        
        goldTicketAnim.Play("ticket_move");
    }

    public void HideSilverTicketAnim()
    {
        var anim = silverTicketAnim["ticket_move"];
        anim.speed = -0.7f;
        anim.time = anim.length;
        anim.weight = 1.0f;
        silverTicketAnim.Play("ticket_move");
    }

    public void ResetTickets()
    {
        goldTicketAnim.gameObject.SetActive(true);
        silverTicketAnim.gameObject.SetActive(true);

        var anim = goldTicketAnim["ticket_in"];
        anim.time = 0;
        anim.enabled = true;
        anim.weight = 1.0f;
        goldTicketAnim.Sample();
        anim.enabled = false;
        
        anim = silverTicketAnim["ticket_in"];
        anim.time = 0;
        anim.enabled = true;
        anim.weight = 1.0f;
        silverTicketAnim.Sample();
        anim.enabled = false;
    }

    public void DisableTickets ()
    {
        silverTicketAnim.gameObject.SetActive(false);
        goldTicketAnim.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rewinds the machine to the start of its roll and hides every ball half.
    /// </summary>
    public void ResetMachine()
    {
        var anim = machineAnim["roll"];
        anim.time = 0;
        anim.enabled = true;
        anim.weight = 1.0f;
        machineAnim.Sample();
        anim.enabled = false;
        for (int i = 0; i < ballHalves.Length; i++)
        {
            ballHalves[i].SetActive(false);
        }
    }
}
