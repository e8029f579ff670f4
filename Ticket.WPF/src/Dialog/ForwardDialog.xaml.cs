/*
 * A WPF dialog that collects a subject, To, CC and BCC addresses and a message for forwarding.
 * Each address property has a change callback that revalidates the text and stores the outcome in
 * its matching Valid flag. The dialog can be dragged by its border, and Send or Cancel sets the
 * dialog result and closes it.
 */
using System.Net.Mail;
using System.Windows;
using System.Windows.Input;

namespace Ticket.WPF.Dialog;

public partial class ForwardDialog {
    public static readonly DependencyProperty SubjectProperty = DependencyProperty.Register("Subject", typeof(string), typeof(ForwardDialog), new PropertyMetadata(string.Empty));
    public string Subject {
        get => (string)GetValue(SubjectProperty);
        set => SetValue(SubjectProperty, value);
    }

    public static readonly DependencyProperty ToProperty = DependencyProperty.Register("To", typeof(string), typeof(ForwardDialog), new PropertyMetadata(string.Empty, OnToChanged));
    public string To {
        get => (string)GetValue(ToProperty);
        set => SetValue(ToProperty, value);
    }
    /// <summary>
    /// Defaults to true because the address default is an empty string, which ValidateMail accepts;
    /// the callback only runs on a change, so the two defaults must agree.
    /// </summary>
    public static readonly DependencyProperty ToValidProperty = DependencyProperty.Register("ToValid", typeof(bool), typeof(ForwardDialog), new PropertyMetadata(true));
    public bool ToValid {
        get => (bool)GetValue(ToValidProperty);
        set => SetValue(ToValidProperty, value);
    }

    public static readonly DependencyProperty CCProperty = DependencyProperty.Register("CC", typeof(string), typeof(ForwardDialog), new PropertyMetadata(string.Empty, OnCCChanged));
    public string CC {
        get => (string)GetValue(CCProperty);
        set => SetValue(CCProperty, value);
    }

    public static readonly DependencyProperty CCValidProperty = DependencyProperty.Register("CCValid", typeof(bool), typeof(ForwardDialog), new PropertyMetadata(true));
    public bool CCValid {
        get => (bool)GetValue(CCValidProperty);
        set => SetValue(CCValidProperty, value);
    }

    public static readonly DependencyProperty BCCProperty = DependencyProperty.Register("BCC", typeof(string), typeof(ForwardDialog), new PropertyMetadata(string.Empty, OnBCCChanged));
    public string BCC {
        get => (string)GetValue(BCCProperty);
        set => SetValue(BCCProperty, value);
    }

    public static readonly DependencyProperty BCCValidProperty = DependencyProperty.Register("BCCValid", typeof(bool), typeof(ForwardDialog), new PropertyMetadata(true));
    public bool BCCValid {
        get => (bool)GetValue(BCCValidProperty);
        set => SetValue(BCCValidProperty, value);
    }

    public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(ForwardDialog), new PropertyMetadata(string.Empty));
    public string Message {
        get => (string)GetValue(MessageProperty);
        set => SetValue(MessageProperty, value);
    }

    /// <summary>
    /// Recomputes ToValid from the current To text on every change.
    /// </summary>
    static void OnToChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        if (d is ForwardDialog fwd) {
            fwd.ToValid = fwd.ValidateMail(fwd.To);
        }
    }

    static void OnCCChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        if (d is ForwardDialog fwd) {
            fwd.CCValid = fwd.ValidateMail(fwd.CC);
        }
    }

    static void OnBCCChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        if (d is ForwardDialog fwd) {
            fwd.BCCValid = fwd.ValidateMail(fwd.BCC);
        }
    }

    public ForwardDialog() {
        InitializeComponent();
    }

    bool ValidateMail(string mail) {
        var valid = string.IsNullOrWhiteSpace(mail) || MailAddress.TryCreate(mail, out _);
        if(!valid && mail?.Contains(',') == true) {
            string[] addresses = mail.Split(',');
            foreach(string m in addresses) {
                if (!MailAddress.TryCreate(m, out _)) { return false; ; }
            }
            // Reached only when every part parsed, so the combined text counts as valid.
            valid = true;
        }

        return valid;
    }

    /// <summary>
    /// DragMove works only while the left button is down, hence the button check.
    /// </summary>
    private void Border_MouseDown(object sender, MouseButtonEventArgs e) {
        if (e.ChangedButton == MouseButton.Left) { DragMove(); }
    }

    private void Send_Click(object sender, RoutedEventArgs e) {
        // Setting DialogResult to true makes ShowDialog return true, so the caller can read the
        // entered fields.
        DialogResult = true;
        Close();
    }

    private void Cancel_Click(object sender, RoutedEventArgs e) {
        DialogResult = false;
        Close();
    }
}
