/*
 * Shows an email popup once the task named by taskId is marked completed in TaskController, then
 * sends the address the user typed to a fixed recipient. The SMTP host, port, user name, password
 * and recipient are kept as encrypted strings and decrypted with CryptAES only inside SendEmail,
 * which fills EmailSender's shared settings before each send. Start must have run first, because
 * it creates the CryptAES instance that SendEmail uses. The result arrives in
 * SendCompletedCallback, which either closes the popup or swaps the info text for the error text.
 */
using MiteTix;
using System;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.UI;

public class EmailController : MonoBehaviour
{
    private CryptAES _crypt;

    [SerializeField]
    private string taskId;

    [SerializeField]
    private GameObject _crossroadEmail;

    [SerializeField]
    private GameObject _background;

    [SerializeField]
    private InputField _emailToText;

    [SerializeField]
    private Text infoMessage;

    [SerializeField]
    private Text errorMessage;

    /// <summary>
    /// Set once the popup has been shown, so Update opens it only once while the component stays
    /// enabled.
    /// </summary>
    private bool isPopupActive;

    [SerializeField]
    private string SMTPClient = "2y1WYvdqt8n/GxI+w+1ynw==";
    [SerializeField]
    private string SMTPPort = "TSslxoYURPVU1Donx0psGw==";
    [SerializeField]
    private string UserName = "xz1owHWL/T2WjSDpdJlzQ6ITOxIHdvkeiV0aNivfdyM=";
    [SerializeField]
    private string UserPass = "PtUzm+fCyWo1o6pOW+gjzQ==";
    [SerializeField]
    private string MailTo;

    private string Subject = "Simulator MRI Fuse - new user checks application";
    private string Body = "User e-mail: {0}";

    void OnEnable()
    {
        // Re-enabling clears the flag, so if the task is still completed the popup opens again on
        // the next Update.
        isPopupActive = false;
        infoMessage.gameObject.SetActive(true);
        errorMessage.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        _crypt = new CryptAES();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isPopupActive && TaskController.instance.taskCompleted[taskId])
        {
            _crossroadEmail.SetActive(true);
            _background.SetActive(true);
            isPopupActive = true; // By nie pojawial sie kilka razy 
        }
    }

    public void SendEmail()
    {
        // An empty field does nothing, and no error text is shown.
        if(string.IsNullOrEmpty(_emailToText.text))
            return;

        if(EmailSender.IsValidEmail(_emailToText.text))
        {
            EmailSender.emailSettings.SMTPClient = _crypt.Decrypt(SMTPClient);
            // Int32.Parse throws FormatException if the decrypted port is not a whole number.
            EmailSender.emailSettings.SMTPPort = Int32.Parse(_crypt.Decrypt(SMTPPort));
            EmailSender.emailSettings.UserName = _crypt.Decrypt(UserName);
            EmailSender.emailSettings.UserPass = _crypt.Decrypt(UserPass);

            string body = string.Format(Body, _emailToText.text);

            string mailTo = _crypt.Decrypt(MailTo);
            EmailSender.Send(mailTo, Subject, body, null, SendCompletedCallback);
        }
        else
        {
            infoMessage.gameObject.SetActive(false);
            errorMessage.gameObject.SetActive(true);
        }
    }

    void SendCompletedCallback(object sender, AsyncCompletedEventArgs e)
    {
        if (e.Error != null)
        {
            infoMessage.gameObject.SetActive(false);
            errorMessage.gameObject.SetActive(true);
            return;
        }
        _background.gameObject.SetActive(false);
        _crossroadEmail.SetActive(false);
    }
}
