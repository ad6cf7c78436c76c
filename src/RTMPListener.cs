/*
 * Bridges the Play Games real-time multiplayer callbacks to the game's UI and match state, and
 * encodes and decodes the small byte messages the two players exchange. The room lifecycle
 * callbacks move a shared static state through SetState and reset the rematch and waiting-room
 * flags. SendMessage and SendCaughtMessage build payloads that OnRealTimeMessageReceived on the
 * other device tells apart by length and, for three bytes, by the reliable flag. Scores, stats and
 * counts travel as two-byte ushorts through BitConverter, and positions as three clamped signed
 * bytes. Both the sending and receiving paths write the same game-over text, so whichever side
 * learns last that both players have finished shows the final result.
 */
using System.Linq;
using UnityEngine;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// The instance methods are the listener callbacks the platform invokes. All fields are static, so
/// they are shared with the rest of the game, which also calls the static methods directly.
/// </summary>
public class RTMPListener : RealTimeMultiplayerListener
{
    /// <summary>
    /// Set true once the first room setup progress callback has opened the waiting room. It is
    /// cleared when connecting fails or the room is left, so the next setup opens the waiting room
    /// again.
    /// </summary>
    public static bool showingWaitingRoom;
    /// <summary>
    /// Zeroed on connect, leave, participant leave and room setup. It is incremented only when an
    /// incoming rematch request meets a local one.
    /// </summary>
    public static int rematchCount;
    /// <summary>
    /// SetState stores -1 for leaving, 0 for out of a match, 1 for setting up, 2 for waiting for
    /// the opponent and 3 for in a match, as its logs show.
    /// </summary>
    public static sbyte rtmpState = 0;


    /// <summary>
    /// Stores the state as an sbyte and logs it. Only state 1 has side effects: it closes all
    /// camera panels and asks DataScript for the invitation count with the argument 1000.
    /// </summary>
    public static void SetState(int state)
    {
        rtmpState = (sbyte)state;
        Debug.Log("Set RTMP State to: " + rtmpState);
        if (rtmpState == -1)
            Debug.Log("Leaving match...");
        if (rtmpState == 0)
            Debug.Log("Left match.");
        else if (rtmpState == 1)
        {
            Debug.Log("Setting up the room...");
            Camera.main.GetComponent<MainCamera>().CloseAllPanels();
            DataScript.instance.GetInvitationCount(1000);
        }
        else if (rtmpState == 2)
            Debug.Log("Waiting for the opponent...");
        else if (rtmpState == 3)
            Debug.Log("In Match...");
    }
    
    public void OnPeersConnected(string[] participantIds)
    {
    }

    /// <summary>
    /// Handles the opponent dropping out mid-match. Their leaf is marked dead and their score text
    /// becomes a single space, which SendMessage('F') and the 'F' receive branch later read as a
    /// disconnect marker worth 0.
    /// </summary>
    public void OnPeersDisconnected(string[] participantIds)
    {
        if (DataScript.currentOpponent != null && DataScript.currentOpponentMovement != null)
        {
            // Red, partly transparent tint so the disconnected opponent stands out.
            DataScript.currentOpponent.GetComponent<SpriteRenderer>().color = new Color32(255, 20, 20, 170);
            DataScript.currentOpponentMovement.die = true;
        }

        if (DataScript.opponentScore != null)
            DataScript.opponentScore.text = " ";


        // Only the first word of the display name is shown.
        Debug.Log(DataScript.oppo.DisplayName.Split(' ')[0] + " has left the game.");
        Camera.main.GetComponent<MainCamera>().ShowToast(DataScript.oppo.DisplayName.Split(' ')[0] + " has left the game.", 0, -1);
        // The disconnected tag stays on until any message from the opponent arrives, which hides
        // it again.
        GameObject.FindGameObjectWithTag("OpponentAvatarMask").GetComponent<Avatar>().disconnectedTag.SetActive(true);

        // The restart button is found by name and, if present, enabled with the text MAIN MENU,
        // since there is nobody left to rematch.
        GameObject deathButton = GameObject.Find("Button Restart");
        if (deathButton != null)
        {
            deathButton.GetComponent<Button>().interactable = true;
            deathButton.GetComponent<ButtonRestart>().SetText("MAIN MENU");
        }

    }

    /// <summary>
    /// On success, resets the rematch count and the last-heard counter before starting the match.
    /// On failure, it turns off multiplayer mode in the main menu and returns to state 0.
    /// </summary>
    public void OnRoomConnected(bool success)
    {
        if (success)
        {
            Debug.Log("Successfully connected to the room.");
            rematchCount = 0;
            DataScript.lastHeardFromOppo = 0;
            DataScript.BeginRTMPMatch();//BEGIN THE MATCH
        }
        else
        {
            Debug.Log("There was a problem connecting to the room.");
            // Cleared so that a later setup attempt opens the waiting room again.
            showingWaitingRoom = false;
            if (PanelMainMenu.instance)
            {
                PanelMainMenu.instance.SetForMultiplayer(false);
            }
            SetState(0);
        }

    }

    /// <summary>
    /// Resets the rematch and quit flags, tells the player, and returns the menu and state to their
    /// out-of-match values.
    /// </summary>
    public void OnLeftRoom()
    {
        rematchCount = 0;
        DataScript.dontQuit = false;

        Debug.Log("OnLeftRoom");
        Camera.main.GetComponent<MainCamera>().ShowToast("You have left the game.", 0, -1);

        if (PanelMainMenu.instance)
        {
            PanelMainMenu.instance.SetForMultiplayer(false);
        }
        showingWaitingRoom = false;
        SetState(0);
    }

    /// <summary>
    /// Called when someone leaves before the room is set up. It resets to state 0 the same way a
    /// failed connection does.
    /// </summary>
    public void OnParticipantLeft(Participant participant)
    {
        rematchCount = 0;
        Debug.Log(participant.DisplayName.Split(' ')[0] + " has left the game while setting the room up.");
        Camera.main.GetComponent<MainCamera>().ShowToast(participant.DisplayName.Split(' ')[0] + " has left the game while setting the room up.", 0, -1);
        if (PanelMainMenu.instance)
        {
            PanelMainMenu.instance.SetForMultiplayer(false);
        }
        SetState(0);
    }

    /// <summary>
    /// The first progress report moves to state 2 and opens the platform waiting room UI once per
    /// attempt. While the waiting room is showing, a report of exactly 20 percent disposes of the
    /// match.
    /// </summary>
    public void OnRoomSetupProgress(float percent)
    {
        Debug.Log("Room Setup Progress: %" + percent);

        if (!showingWaitingRoom)
        {
            Debug.Log("Room set up.");
            SetState(2);//WAITING FOR THE OPPONENT
            rematchCount = 0;
            showingWaitingRoom = true;
            PlayGamesPlatform.Instance.RealTime.ShowWaitingRoomUI();
        }
        else
        {
            if (percent == 20)
            {
                Debug.Log("OnRoomSetupProgress = 20, Disposing match...");
                DataScript.instance.DisposeMatch();
            }
        }

    }

    /// <summary>
    /// Decodes one incoming payload, choosing its kind by length. One byte is a chat phrase,
    /// rematch request or finish notice, and two bytes are a score. Three bytes are a position if
    /// unreliable, or a caught circle if reliable and starting with 'B'. Six bytes are the opening
    /// stats, and any other length is ignored.
    /// </summary>
    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
    {
        // Reset on every message of any kind, so all traffic counts as hearing from the opponent.
        DataScript.lastHeardFromOppo = 0;

        if (GameObject.FindGameObjectWithTag("OpponentAvatarMask").GetComponent<Avatar>().disconnectedTag.activeSelf == true)
        {

            GameObject.FindGameObjectWithTag("OpponentAvatarMask").GetComponent<Avatar>().disconnectedTag.SetActive(false);

        }

        //MESSAGE

        if (data.Length == 1)
        {
            // Chat phrases are the ASCII digits '0' to '5', each mapped to one fixed line in the
            // switch below.
            if (data[0] == ((byte)'0') || data[0] == ((byte)'1') || data[0] == ((byte)'2') || data[0] == ((byte)'3') || data[0] == ((byte)'4') || data[0] == ((byte)'5'))
            {
                switch (data[0])
                {
                    case (byte)'0': DataScript.instance.BroadcastOpponentMessage("Good game."); break;
                    case (byte)'1': DataScript.instance.BroadcastOpponentMessage("Nice!"); break;
                    case (byte)'2': DataScript.instance.BroadcastOpponentMessage("Oops."); break;
                    case (byte)'3': DataScript.instance.BroadcastOpponentMessage("Haha!"); break;
                    case (byte)'4': DataScript.instance.BroadcastOpponentMessage("Thanks."); break;
                    case (byte)'5': DataScript.instance.BroadcastOpponentMessage("Gotta go."); break;
                }
            }
            else if (data[0] == (byte)'R')
            {
                //(Rematch)
                Debug.Log(senderId + " wants a rematch!");

                // The toast text and its second argument differ depending on whether the local
                // game has already ended.
                if (PanelInGame.gameOver == false)
                {
                    Camera.main.GetComponent<MainCamera>().ShowToast(DataScript.oppo.DisplayName.Split(' ')[0] + " challenges you for a rematch!", 3, -1);

                }
                else
                {
                    Camera.main.GetComponent<MainCamera>().ShowToast(DataScript.oppo.DisplayName.Split(' ')[0] + " wants a rematch!", 0, -1);

                }

                // Shows the opponent's rematch tag, tinted with the current colour.
                GameObject.FindGameObjectWithTag("OpponentAvatarMask").GetComponent<Avatar>().rematchTag.SetActive(true);
                GameObject.FindGameObjectWithTag("OpponentAvatarMask").GetComponent<Avatar>().rematchTag.transform.GetChild(0).gameObject.GetComponent<Image>().color = ColorScript.instance.GetCurrentColor();

                // If the local rematch tag is already showing, both sides have asked, so the match
                // restarts here. Otherwise the request waits until the local player sends 'R'.
                if (GameObject.FindGameObjectWithTag("MyAvatarMask").GetComponent<Avatar>().rematchTag.activeSelf == true)
                {
                    //WE ACCEPT THE REMATCH, AND BEGIN!
                    DataScript.BeginRTMPMatch();
                    Camera.main.GetComponent<MainCamera>().ShowToast("Successfully rematched with " + DataScript.oppo.DisplayName.Split(' ')[0] + "!", 0, -1);
                    rematchCount++;
                }
            }
            else if (data[0] == (byte)'F' && DataScript.currentOpponentMovement != null)
            {
                // The opponent has finished. Marking them dead lets SendMessage('F') on this side
                // treat the game as ended. The whole branch is skipped when there is no opponent
                // movement object.
                DataScript.currentOpponentMovement.die = true;

                int Opscore = 0;
                // The opponent score text is parsed back to an int; the disconnect marker " "
                // counts as 0.
                if (DataScript.opponentScore.text != string.Empty && DataScript.opponentScore.text != " ")
                    Opscore = Int32.Parse(DataScript.opponentScore.text);

                // If the local player has also finished, this message completes the game. A higher
                // local score wins wreath 1, confetti when effects are on, and a win count
                // increase. A lower score gets wreath 2, and equal scores are a tie with no
                // wreath.
                if (PanelInGame.gameOver == true)
                {
                    if (DataScript.leafScript.score > Opscore)
                    {
                        GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "You Won!";

                        DataScript.instance.GiveWreath(1);//WIN
                        if (DataScript.effectsEnabled)
                        {
                            GameObject[] confetti = GameObject.FindGameObjectsWithTag("ConfettiSnow");

                            foreach (GameObject confettiObject in confetti)
                            {
                                confettiObject.GetComponent<ParticleSystem>().Play();
                                confettiObject.GetComponent<ParticleSystem>().enableEmission = true;

                                Camera.main.GetComponent<MainCamera>().particleCam.SetActive(true);
                            }
                        }
                        DataScript.winCount++;
                    }
                    else if (DataScript.leafScript.score < Opscore)
                    {
                        GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "You Lost!";

                        DataScript.instance.GiveWreath(2);//LOSE

                    }
                    else
                    {

                        GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "It's a Tie!";
                    }
                }
                else
                {
                    //Game still going...

                    if (DataScript.leafScript.score > Opscore)
                    {
                        GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "You Are Winning!";
                    }
                    else if (DataScript.leafScript.score < Opscore)
                    {
                        GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "You Are Losing!";
                    }
                    else
                    {
                        GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "It's a Tie!";
                    }
                }//else statement ends

            }

        }
        //Score 
        else if (data.Length == 2)
        {

            // Two bytes are always a score from SendMessage('S'). Both the text and its transform
            // must exist, or the message is dropped.
            if (DataScript.opponentScore != null && DataScript.opponentScoreRT != null)
            {
                // Decoded in the machine's byte order, matching BitConverter.GetBytes on the
                // sender. For example, bytes 0x2C,0x01 on a little-endian device give 300.
                DataScript.opponentScore.text = System.BitConverter.ToUInt16(data, 0) + "";
                // The score text is scaled up to 1.75 to flag the change.
                DataScript.opponentScoreRT.localScale = Vector3.one * 1.75f;

                // The text was just written from a ushort, so it always parses. Comparing it with
                // the local score updates the running status line.
                int Opscore = 0;
                if (DataScript.opponentScore.text != string.Empty)
                    Opscore = Int32.Parse(DataScript.opponentScore.text);

                if (DataScript.leafScript.score > Opscore)
                {
                    GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "You Are Winning!";
                }
                else if (DataScript.leafScript.score < Opscore)
                {
                    GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "You Are Losing!";
                }
                else
                {
                    GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "It's a Tie!";
                }


            }

        }
        //Location
        else if (data.Length == 3)
        {
            // Positions are the only three-byte messages sent unreliably, so the reliable flag
            // separates them from caught-circle messages.
            if (!isReliable)
            {

                // Each byte is read back as signed, giving -128 to 127, which covers the -127..127
                // range SendMessage('M') clamps to.
                int positionX = (sbyte)data[0];
                int positionY = (sbyte)data[1];
                int rotationZ = (sbyte)data[2];

                if (DataScript.currentOpponent != null)
                {
                    DataScript.currentOpponentMovement.SetOpponentLeaf(positionX, positionY, rotationZ, true);
                }

            }
            else
            {
                // A reliable three-byte message carries 'B' and a two-byte circle count, and every
                // object tagged Circle with a matching circleCount is marked as caught by the
                // opponent. A reliable three-byte message with any other first byte is ignored.
                if (data[0] == ((byte)'B'))//BIRD CAUGHT BY OPPONENT - FROM SOMEONE...
                {
                    byte[] countBytes = new byte[2];
                    countBytes[0] = data[1];
                    countBytes[1] = data[2];
                    int caughtCount = BitConverter.ToUInt16(countBytes, 0);
                    GameObject[] circles = GameObject.FindGameObjectsWithTag("Circle");
                    foreach (GameObject circle in circles)
                    {
                        if (circle.GetComponent<Circle>().circleCount == caughtCount)
                        {
                            circle.GetComponent<Circle>().GetCaughtByOpponent();
                        }
                    }
                }


            }
        }
        //Initial Message
        else if (data.Length == 6)
        {
            // Six bytes carry the opponent's opening stats in the layout SendMessage('I') writes:
            // high score and win count as two-byte ushorts, then level and bird ID as signed
            // bytes.
            Debug.Log("Received the INITIAL MESSAGE from senderID: " + senderId);

            byte[] hs = new byte[2];
            byte[] wc = new byte[2];

            hs[0] = data[0];
            hs[1] = data[1];
            wc[0] = data[2];
            wc[1] = data[3];
            sbyte level = (sbyte)data[4];
            sbyte birdID = (sbyte)data[5];


            DataScript.currentOpponentMovement.SetBird(birdID);

            int opponentHighScore = System.BitConverter.ToUInt16(hs, 0);
            int opponentWinCount = System.BitConverter.ToUInt16(wc, 0);
            int opponentLevel = level;

            DataScript.instance.SetOpponentStats(opponentHighScore, opponentWinCount, opponentLevel);
        }

    }

    /// <summary>
    /// Builds and sends one outgoing payload selected by intentChar, in the layout the receiver
    /// decodes by length. 'I' sends stats whether or not a match is running, while every intent
    /// after the matchInProgress check needs a match in progress.
    /// </summary>
    public static void SendMessage(char intentChar)
    {
        if (intentChar == 'I')
        {
            // High score and win count are cast to ushort, so only their low 16 bits travel. Level
            // and bird ID likewise keep only their low byte.
            byte[] hs = System.BitConverter.GetBytes((ushort)DataScript.highScore);
            byte[] wc = System.BitConverter.GetBytes((ushort)DataScript.winCount);
            sbyte level = (sbyte)DataScript.level;
            sbyte birdID = (sbyte)DataScript.selectedBirdID;

            byte[] messageBytes = new byte[6];
            messageBytes[0] = hs[0];
            messageBytes[1] = hs[1];
            messageBytes[2] = wc[0];
            messageBytes[3] = wc[1];
            messageBytes[4] = (byte)level;
            messageBytes[5] = (byte)birdID;

            PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, messageBytes);
        }

        if (DataScript.matchInProgress == false)
            return;

        if (intentChar == 'M')//MOVED - POSITION DATA
        {

            // Position is only sent while an object tagged Leaf exists.
            GameObject playerBody = GameObject.FindGameObjectWithTag("Leaf");

            if (playerBody != null)
            {
                byte[] messageBytes = new byte[3];

                // Position is quantized in steps of 0.0785 on x and 0.039 on y. For example, x =
                // 1.0 gives 1 / 0.0785 = 12.74, which rounds to 13.
                int roundedX = Mathf.RoundToInt(playerBody.transform.position.x / 0.0785f);
                int roundedY = Mathf.RoundToInt(playerBody.transform.position.y / 0.039f);
                // Rotation maps 0 to 360 degrees onto 256 steps shifted down by 127. For example,
                // z = 0 gives -127, z = 180 gives 1, and z = 359 gives 128, which the clamp below
                // turns into 127.
                int roundedZ = Mathf.RoundToInt(playerBody.transform.eulerAngles.z * 256 / 360 - 127);

                // Clamping to -127..127 keeps each value inside one signed byte before the casts.
                if (roundedX > 127) roundedX = 127;
                if (roundedX < -127) roundedX = -127;
                if (roundedY > 127) roundedY = 127;
                if (roundedY < -127) roundedY = -127;
                if (roundedZ > 127) roundedZ = 127;
                if (roundedZ < -127) roundedZ = -127;

                messageBytes[0] = (byte)((sbyte)roundedX);
                messageBytes[1] = (byte)((sbyte)roundedY);
                messageBytes[2] = (byte)((sbyte)roundedZ);

                // Sent unreliably, because the receiver uses that flag to read three bytes as a
                // position.
                PlayGamesPlatform.Instance.RealTime.SendMessageToAll(false, messageBytes);
            }
        }
        else if (intentChar == 'S')//SCORE DATA
        {

            // The score goes out as the only two-byte message, and the ushort cast keeps just its
            // low 16 bits.
            byte[] messageBytes = System.BitConverter.GetBytes((ushort)DataScript.leafScript.score);

            PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, messageBytes);
        }
        else if (intentChar == 'F')//FLIGHT STATUS
        {

            // Tells the opponent this player has finished, using the single byte 'F'.
            byte[] messageBytes = new byte[1];
            messageBytes[0] = (byte)intentChar;

            PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, messageBytes);//SENDS "<flight status result>" message


            // A single-space score text is the disconnect marker set by OnPeersDisconnected, so
            // the button offers the main menu instead of a rematch.
            if (DataScript.opponentScore.text == " ")
            {
                GameObject deathButton = GameObject.Find("Button Restart");
                if (deathButton != null)
                {
                    deathButton.GetComponent<Button>().interactable = true;
                    deathButton.GetComponent<ButtonRestart>().SetText("MAIN MENU");
                }
            }
            else  //-----------------------ENABLES REMATCH BUTTON ON PLAYER DEATH---------------------
            {
                GameObject deathButton = GameObject.Find("Button Restart");
                if (deathButton != null)
                {
                    deathButton.GetComponent<Button>().interactable = true;
                    deathButton.GetComponent<ButtonRestart>().SetText("REMATCH");
                }
            }


            // Both the disconnect marker and an empty text count as an opponent score of 0.
            int Opscore = 0;
            if (DataScript.opponentScore.text != string.Empty)
            {
                if (DataScript.opponentScore.text == " ")
                    Opscore = 0;
                else
                    Opscore = Int32.Parse(DataScript.opponentScore.text);
            }

            // If the opponent object exists and is not marked dead, only the running status is
            // shown. Otherwise both have finished, and this side awards the final result the same
            // way the 'F' receive branch does.
            if (DataScript.currentOpponent != null && DataScript.currentOpponentMovement.die == false)
            {
                //Game still going...
                if (DataScript.leafScript.score > Opscore)
                {
                    GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "You Are Winning!";
                }
                else if (DataScript.leafScript.score < Opscore)
                {
                    GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "You Are Losing!";
                }
                else
                {
                    GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "It's a Tie!";
                }
            }
            else
            {
                //Game has ended...

                if (DataScript.leafScript.score > Opscore)
                {
                    GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "You Won!";

                    DataScript.instance.GiveWreath(1);//WIN

                    if (DataScript.effectsEnabled)
                    {
                        GameObject[] confetti = GameObject.FindGameObjectsWithTag("ConfettiSnow");

                        foreach (GameObject confettiObject in confetti)
                        {
                            confettiObject.GetComponent<ParticleSystem>().Play();
                            confettiObject.GetComponent<ParticleSystem>().enableEmission = true;

                            Camera.main.GetComponent<MainCamera>().particleCam.SetActive(true);
                        }
                    }
                    DataScript.winCount++;
                }
                else if (DataScript.leafScript.score < Opscore)
                {
                    GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "You Lost!";

                    DataScript.instance.GiveWreath(2);//LOSE
                }
                else
                {
                    GameObject.Find("Game Over").GetComponent<TextMeshProUGUI>().text = "It's a Tie!";
                }
            }

        }
        else
        {

            // Other intents, such as 'R' and the chat digits, go out as one reliable byte holding
            // the character.
            byte[] messageBytes = new byte[1];
            messageBytes[0] = (byte)intentChar;

            PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, messageBytes);

        }

    }//END OF SEND MESSAGE ROUTINE



    /// <summary>
    /// Tells the opponent which circle this player caught, as 'B' followed by the circle count in
    /// two bytes, low 16 bits only. Sending it reliably is what lets the receiver tell it apart
    /// from a position.
    /// </summary>
    public static void SendCaughtMessage(int circleCount)//BIRD CAUGHT BY PLAYER - TELL THE OPPONENT...
    {
        byte[] messageBytes = new byte[3];
        byte[] bytes = new byte[2];

        bytes = BitConverter.GetBytes((ushort)circleCount);
        messageBytes[0] = (byte)'B';
        messageBytes[1] = bytes[0];
        messageBytes[2] = bytes[1];

        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, messageBytes);
    }

    /// <summary>
    /// Returns the participant the platform reports as the local player.
    /// </summary>
    public static Participant GetSelfRTMP()
    {
        return PlayGamesPlatform.Instance.RealTime.GetSelf();
    }

    /// <summary>
    /// Returns the first connected participant that is not the same object as the one GetSelf
    /// returns, or null if there is none. The comparison is by reference, not by participant ID.
    /// </summary>
    public static Participant GetOpponentRTMP()
    {
        List<Participant> parts = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants().ToList();
        foreach (Participant part in parts)
        {
            if (!object.ReferenceEquals(part, GetSelfRTMP()))
                return part;
        }
        return null;
    }

}
