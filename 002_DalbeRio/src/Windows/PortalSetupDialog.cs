/*
 * Modal dialog that registers a new portal account or recovers an existing one from a single text
 * entry, then shows the recovery code the portal returns. The two tab buttons pick the request
 * through SetMode, and OK runs SubmitAsync, which awaits PortalClient.RegisterAsync or
 * RecoverAsync and passes the result to ShowRecoveryCode. That method sets the shared _codeShown
 * flag, swaps the input controls for the code display and turns OK into a Done button. From then
 * on SetMode does nothing, a further OK closes with DialogResult.OK, and OnFormClosing refuses any
 * other way of closing.
 */
using DalbeRio.Classes;
using DalbeRio.Classes.Design;
using DalbeRio.Classes.Portal;
using NLog;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DalbeRio.Windows;

public sealed class PortalSetupDialog : Form
{
    private static readonly Logger log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Client whose RegisterAsync and RecoverAsync produce the recovery code; the caller passes it
    /// in and this dialog does not dispose it.
    /// </summary>
    private readonly PortalClient _portal;
    private readonly RoundedPanel _card;
    private readonly RoundedButton _tabNew;
    private readonly RoundedButton _tabRecover;
    private readonly Label _lblInfo;
    private readonly TextBox _txtInput;
    private readonly TextBox _txtCode;
    private readonly Label _lblCodeInfo;
    private readonly RoundedButton _btnCopy;
    private readonly RoundedButton _btnOk;
    private readonly RoundedButton _btnCancel;

    /// <summary>
    /// Chooses which portal call SubmitAsync makes: true means RecoverAsync, false means
    /// RegisterAsync.
    /// </summary>
    private bool _recoverMode;
    /// <summary>
    /// Set only by ShowRecoveryCode and never cleared; it locks the mode, changes what OK does and
    /// blocks closing without DialogResult OK.
    /// </summary>
    private bool _codeShown;

    public PortalSetupDialog(PortalClient portal)
    {
        _portal = portal;
        Theme.Apply(this);
        Text = Loc.Get("Window.Portal");
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MaximizeBox = MinimizeBox = false;
        ShowInTaskbar = false;
        ClientSize = new Size(500, 320);

        _card = new RoundedPanel
        {
            AccentColor = Theme.Accent,
            Bounds = new Rectangle(18, 16, 464, 230),
        };

        // Tabs
        _tabNew = new RoundedButton
        {
            Text = Loc.Get("Portal.ModeNew"),
            Kind = ButtonKind.Outline,
            Bounds = new Rectangle(22, 20, 190, 36),
        };
        _tabRecover = new RoundedButton
        {
            Text = Loc.Get("Portal.ModeRecover"),
            Kind = ButtonKind.Neutral,
            Bounds = new Rectangle(222, 20, 220, 36),
        };
        // The tabs switch mode only through SetMode, so clicks after a code is shown have no
        // effect.
        _tabNew.Click += (_, _) => SetMode(false);
        _tabRecover.Click += (_, _) => SetMode(true);

        // Input area
        _lblInfo = new Label
        {
            AutoSize = false,
            BackColor = Color.Transparent,
            Font = Theme.Ui(9.5f),
            ForeColor = Theme.Muted,
            Bounds = new Rectangle(22, 66, 420, 88),
        };
        _txtInput = new TextBox
        {
            BorderStyle = BorderStyle.FixedSingle,
            BackColor = Theme.Bar,
            ForeColor = Theme.Text,
            Font = Theme.Mono(10),
            Bounds = new Rectangle(22, 166, 420, 28),
        };

        // Code display (shown after registration/recovery)
        _txtCode = new TextBox
        {
            ReadOnly = true,
            BorderStyle = BorderStyle.FixedSingle,
            BackColor = Theme.Bar,
            ForeColor = Theme.AccentText,
            Font = Theme.Mono(11),
            Visible = false,
            Bounds = new Rectangle(22, 70, 318, 30),
        };
        _lblCodeInfo = new Label
        {
            AutoSize = false,
            BackColor = Color.Transparent,
            Font = Theme.Ui(9),
            ForeColor = Theme.Muted,
            Visible = false,
            Bounds = new Rectangle(22, 112, 420, 104),
        };
        _btnCopy = new RoundedButton
        {
            Text = Loc.Get("Portal.Copy"),
            Kind = ButtonKind.Outline,
            Visible = false,
            Bounds = new Rectangle(350, 69, 92, 32),
        };
        // Clipboard.SetText can throw when another process holds the clipboard; the failure is
        // only logged, so the dialog stays open and the code can still be selected by hand.
        _btnCopy.Click += (_, _) =>
        {
            try
            {
                Clipboard.SetText(_txtCode.Text);
            }
            catch (Exception ex)
            {
                log.Warn(ex, "Clipboard failed");
            }
        };

        _btnOk = new RoundedButton
        {
            Text = Loc.Get("Portal.Next"),
            Kind = ButtonKind.Primary,
            Bounds = new Rectangle(262, 262, 110, 40),
        };
        // SubmitAsync catches every exception from the portal calls and from ShowRecoveryCode, so
        // none escapes this async lambda from there.
        _btnOk.Click += async (_, _) => await SubmitAsync();
        _btnCancel = new RoundedButton
        {
            Text = Loc.Get("Btn.Cancel"),
            Kind = ButtonKind.Neutral,
            DialogResult = DialogResult.Cancel,
            Bounds = new Rectangle(382, 262, 100, 40),
        };
        // Enter triggers _btnOk; Escape triggers _btnCancel, whose DialogResult Cancel closes the
        // form unless OnFormClosing vetoes it.
        AcceptButton = _btnOk;
        CancelButton = _btnCancel;

        _card.Controls.AddRange([_tabNew, _tabRecover, _lblInfo, _txtInput, _txtCode, _btnCopy, _lblCodeInfo]);
        Controls.AddRange([_card, _btnOk, _btnCancel]);

        // Starts in new-account mode so the tab styles, info text and focus are set before the
        // dialog is first shown.
        SetMode(false);
    }

    private void SetMode(bool recover)
    {
        // Keeps the mode and the input from changing once the code is on screen.
        if (_codeShown)
        {
            return;
        }
        _recoverMode = recover;
        _tabNew.Kind = recover ? ButtonKind.Outline : ButtonKind.Primary;
        _tabRecover.Kind = recover ? ButtonKind.Primary : ButtonKind.Outline;
        _lblInfo.Text = Loc.Get(recover ? "Portal.InfoRecover" : "Portal.InfoNew");
        // Clearing the input keeps text typed for one mode from being sent in the other.
        _txtInput.Text = string.Empty;
        _txtInput.Focus();
    }

    private async Task SubmitAsync()
    {
        // Second press of OK, now labelled Done: DialogResult is set to OK before Close so that
        // OnFormClosing lets the dialog close.
        if (_codeShown)
        {
            DialogResult = DialogResult.OK;
            Close();
            return;
        }

        // Input of only whitespace trims to empty and is ignored without a request or a message.
        string value = _txtInput.Text.Trim();
        if (value.Length == 0)
        {
            return;
        }

        // Blocks a second submit, and Cancel, while the request runs; OnFormClosing keeps the dialog
        // open meanwhile, so a returned code is always shown. The finally block re-enables both on
        // every path, including success, where OK becomes Done.
        _btnOk.Enabled = _btnCancel.Enabled = false;
        UseWaitCursor = true;
        try
        {
            // In recover mode the trimmed text goes to RecoverAsync, otherwise to RegisterAsync;
            // either call yields the code as a string.
            string code = _recoverMode
                ? await _portal.RecoverAsync(value)
                : await _portal.RegisterAsync(value);
            ShowRecoveryCode(code);
        }
        catch (PortalApiException ex)
        {
            log.Warn("Portal setup failed: {0} ({1})", ex.Code, ex.Status);
            // A "blocked" error code gets a localized message; any other portal error shows the
            // exception's own message.
            string text = ex.Code == "blocked" ? Loc.Get("Portal.Blocked") : ex.Message;
            MessageBox.Show(this, text, Loc.Get("Window.Portal"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        catch (Exception ex)
        {
            // Any other failure, such as a network error, is reported as the portal being
            // unreachable, with the exception message appended.
            log.Error(ex, "Portal setup error");
            MessageBox.Show(this, Loc.Get("Portal.Unreachable") + "\n" + ex.Message, Loc.Get("Window.Portal"),
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            UseWaitCursor = false;
            _btnOk.Enabled = _btnCancel.Enabled = true;
        }
    }

    private void ShowRecoveryCode(string code)
    {
        // Set first so that SetMode, SubmitAsync and OnFormClosing all see the locked state from
        // here on.
        _codeShown = true;
        _tabNew.Visible = _tabRecover.Visible = false;
        _txtInput.Visible = false;
        // Together with clearing CancelButton below, this leaves neither the Cancel button nor
        // Escape as a way out, so only Done closes the dialog.
        _btnCancel.Visible = false;
        // The heading moves up into the space the hidden tabs leave, above the code box at y 70.
        _lblInfo.Bounds = new Rectangle(22, 22, 420, 36);
        _lblInfo.Text = Loc.Get("Portal.CodeHeading");
        _txtCode.Text = code;
        _txtCode.Visible = _btnCopy.Visible = _lblCodeInfo.Visible = true;
        _lblCodeInfo.Text = Loc.Get("Portal.CodeInfo");
        _btnOk.Text = Loc.Get("Portal.Done");
        CancelButton = null;
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        // Closing is refused when a code is shown or a request is running (Cancel disabled),
        // unless DialogResult is OK; for example the title-bar close during a request is
        // cancelled, while Done sets OK first and passes.
        if ((_codeShown || !_btnCancel.Enabled) && DialogResult != DialogResult.OK)
        {
            // The recovery code must be shown at least once after registering/recovering, and
            // a running request may still return one.
            e.Cancel = true;
            return;
        }
        base.OnFormClosing(e);
    }
}
