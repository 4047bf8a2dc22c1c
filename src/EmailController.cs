using MiteTix;
using System;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.UI;

public class EmailController : MonoBehaviour
{
    private CryptAES _crt;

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

    private bool isPopupActice;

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
        isPopupActice = false;
        infoMessage.gameObject.SetActive(true);
        errorMessage.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        _crt = new CryptAES();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isPopupActice && TaskController.instance.taskCompleted[taskId])
        {
            _crossroadEmail.SetActive(true);
            _background.SetActive(true);
            isPopupActice = true; // By nie pojawial sie kilka razy 
        }
    }

    public void SendEmail()
    {
        if(string.IsNullOrEmpty(_emailToText.text))
            return;

        if(EmailSender.IsValidEmail(_emailToText.text))
        {
            EmailSender.emailSettings.STMPClient = _crt.Decrypt(SMTPClient);
            EmailSender.emailSettings.SMTPPort = Int32.Parse(_crt.Decrypt(SMTPPort));
            EmailSender.emailSettings.UserName = _crt.Decrypt(UserName);
            EmailSender.emailSettings.UserPass = _crt.Decrypt(UserPass);

            string body = string.Format(Body, _emailToText.text);

            string mailTo = _crt.Decrypt(MailTo);
            EmailSender.Send(mailTo, Subject, body, null, SendCompletedCallback);
        }
        else
        {
            infoMessage.gameObject.SetActive(false);
            errorMessage.gameObject.SetActive(true);
        }
    }

    void SendCompletedCallback(System.Object arg1, AsyncCompletedEventArgs arg2)
    {
        if (arg2.Error != null)
        {
            infoMessage.gameObject.SetActive(false);
            errorMessage.gameObject.SetActive(true);
            return;
        }
        _background.gameObject.SetActive(false);
        _crossroadEmail.SetActive(false);
    }
}
