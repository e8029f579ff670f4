/*
 * Holds the editable fields of an expense reimbursement form for one office and employee, and maps
 * them to and from a ReimbursementData record. Load fills the fields from a stored record after
 * checking that it belongs to the same office and employee. GetData writes the fields back into
 * the held record object, or into a new one when none is held. PrepareFinish and Reset switch the
 * model in and out of a finishing state, in which Data exposes the record and Attachments starts
 * with its path.
 */
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Materials.Reimbursement;
using LORVAREL.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using IMitarbeiter = LORVAREL.Core.Materials.Employee.IMitarbeiter;

namespace LORVAREL.Core.Model;

public class ReimbursementModel
{
    public Standort Office { get; private set; }
    public IMitarbeiterEinfach User { get; private set; }
    public string DocumentID { get; private set; }

    public string EmployeeDetails { get; set; }
    public string EmployeePhone { get; set; }

    public string EmployerDetails { get; set; }
    public string EmployerPhone { get; set; }

    public bool UseGeniusAccount { get; set; } = false;

    public string Currency { get; set; } = "EUR";
    public string Name { get; set; }
    public string Street { get; set; }
    public string ZipCode { get; set; }
    public string Bank { get; set; }
    public string IBAN { get; set; }

    public string TempPath { get; set; }

    public DateTime SignTime { get; set; }

    /// <summary>
    /// The record last loaded, prepared or produced by GetData; GetData reuses it, so edits
    /// overwrite that object rather than creating a new one.
    /// </summary>
    private ReimbursementData data;
    private bool isFinishing;
    /// <summary>
    /// Null except while finishing, even when a record is held.
    /// </summary>
    public ReimbursementData Data => isFinishing ? data : null;
    public ReimbursementData PreviousData { get; private set; }

    /// <summary>
    /// Starts with four blank rows; rows without a positive cost are dropped by both Load and
    /// GetData.
    /// </summary>
    public List<ExpenseRowData> Expenses { get; private set; } = new List<ExpenseRowData>()
    {
        new ExpenseRowData(),
        new ExpenseRowData(),
        new ExpenseRowData(),
        new ExpenseRowData()
    };

    public List<string> Attachments { get; private set; } = new List<string>();
    public Sign Sign { get; set; } = new Sign();

    /// <summary>
    /// Reset runs first, so PreviousData starts null. The employee's phone, details and address are
    /// filled only when the user is a full IMitarbeiter.
    /// </summary>
    public ReimbursementModel(Standort office, IMitarbeiterEinfach user, string documentID)
    {
        this.Office = office;
        this.User = user;
        this.DocumentID = documentID;

        Reset();

        Name = user.Name;
        EmployerPhone = office.Telefon1;
        EmployerDetails = StringHelper.JoinIf("\n", StringHelper.IsNotNullOrWhiteSpace, office.Standortname, office.Adresse.Straße, office.Adresse.Zusatz, office.Adresse.PLZOrt);
        if (user is IMitarbeiter mitarbeiter)
        {
            EmployeePhone = mitarbeiter.Telefon;
            EmployeeDetails = StringHelper.JoinIf("\n", StringHelper.IsNotNullOrWhiteSpace, mitarbeiter.Name_Getrennt,
                mitarbeiter.Wohnadresse.Straße, mitarbeiter.Wohnadresse.Zusatz,
                mitarbeiter.Wohnadresse.PLZOrt);

            Street = mitarbeiter.Wohnadresse.Straße;
            ZipCode = mitarbeiter.Wohnadresse.PLZOrt;
        }
    }

    /// <summary>
    /// Moves the held record into PreviousData and leaves the finishing state, so the next GetData
    /// builds a new record.
    /// </summary>
    public void Reset()
    {
        PreviousData = this.data;
        this.data = null;

        isFinishing = false;
        Attachments.Clear();
    }

    /// <summary>
    /// The record is always replaced, but attachments are reset to its path only on the first call;
    /// repeated calls while finishing keep any attachments added since.
    /// </summary>
    public void PrepareFinish(ReimbursementData data)
    {
        this.data = data;
        if (!isFinishing)
        {
            isFinishing = true;
            Attachments.Clear();
            Attachments.Add(data.Path);
        }
    }

    public void Load(ReimbursementData data)
    {
        isFinishing = false;
        Attachments.Clear();
        // The office and employee are checked before data is held, so a rejected record is never
        // written by GetData.
        if (data.Office != Office.Standortnummer)
        {
            throw new ArgumentException("Office number from table does not match current office number");
        }
        if (data.User != User.Mitarbeiternummer.ToInt())
        {
            throw new ArgumentException("Employee number from table does not match current employee number");
        }
        this.data = data;
        DocumentID = data.DocumentID;
        EmployeeDetails = data.EmployeeDetails;
        EmployeePhone = data.EmployeePhone;
        EmployerDetails = data.EmployerDetails;
        EmployerPhone = data.EmployerPhone;
        UseGeniusAccount = data.UseGeniusAccount;
        Currency = data.Currency;
        Name = data.Name;
        Street = data.Street;
        ZipCode = data.PostCode;
        Bank = data.Bank;
        IBAN = data.IBAN;
        // Replaces the expense list, so the four blank rows from construction are not restored.
        Expenses = data.Expenses.Where(x => x.Cost > 0m).ToList();
        SignTime = data.SignTime;
    }

    public ReimbursementData GetData()
    {
        if (data == null)
        {
            data = new ReimbursementData();
        }
        data.Office = Office.Standortnummer;
        data.User = User.Mitarbeiternummer.ToInt();
        data.DocumentID = DocumentID;
        data.EmployeeDetails = EmployeeDetails;
        data.EmployeePhone = EmployeePhone;
        data.EmployerDetails = EmployerDetails;
        data.EmployerPhone = EmployerPhone;
        data.UseGeniusAccount = UseGeniusAccount;
        data.Currency = Currency;
        data.Name = Name;
        data.Street = Street;
        data.PostCode = ZipCode;
        data.Bank = Bank;
        // Spaces are removed from the stored IBAN, while the model keeps it as typed.
        data.IBAN = IBAN?.Replace(" ", "");
        data.Expenses = Expenses.Where(x => x.Cost > 0m).ToList();
        data.SignTime = SignTime;
        return data;
    }
}
