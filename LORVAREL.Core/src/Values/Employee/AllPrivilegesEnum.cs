/*
 * Privileges checked against a user, named area_action with suffixes such as _read, _write and
 * _create. No values are given, so the 114 members take 0 to 113 in declaration order, e.g.
 * VoucherList_read is 6. Inserting or removing a member shifts every later value, so any stored or
 * transmitted numbers would change meaning; add new privileges at the end.
 */
namespace LORVAREL.Core.Values.Employee
{
    public enum AllPrivilegesEnum
    {
        BusinessCockpit_read,
     
        OfficeList_read,
        Archive_read,

        ArticleList_read,
        ArticleList_write,
        ArticleList_create,

        /// <summary>
        /// VoucherList_write and its four suffixed variants are separate members; the enum puts no
        /// ranking among them, so any ordering must come from the code that checks them.
        /// </summary>
        VoucherList_read, 
        VoucherList_create,
        VoucherList_write,
        VoucherList_write_maxV25,
        VoucherList_write_maxV100,
        VoucherList_write_maxVInfty,
        VoucherList_write_maxC1,

        /// <summary>
        /// Names with and without Foreign are distinct members, e.g. PendingForeignAssignments_read
        /// is 13 while PendingAssignments_flag_read is 18; holding one grants nothing about the
        /// other.
        /// </summary>
        PendingForeignAssignments_read,
        PendingForeignAssignments_info_read,
        PendingForeignAssignments_info_write,
        PendingAssignments_info_gfNotes_read,
        PendingAssignments_info_gfNotes_write,
        PendingAssignments_flag_read,
        PendingAssignments_flag_write,
        PendingForeignAssignments_confirm_write,
        PendingAssignments_cancel_write,
        PendingAssignments_postpone_write,

        PastForeignAssignments_read,
        PastForeignAssignments_info_read,
        PastForeignAssignments_info_write,
        PastAssignments_info_gfNotes_read,
        PastAssignments_info_gfNotes_write,
        PastAssignments_flag_read,
        PastAssignments_flag_write,
        PastForeignAssignments_settle_write,
        Assignments_createNew,

        Customer_crm_read, 
        Customer_createNew,
        Customer_info_read,
        Customer_info_write,
        Customer_delete,
        Customer_blacklist_read,
        Customer_revolvingAssignments_read,
        Customer_revolvingAssignments_write,
        Customer_exportData,
        Customer_callOutFeeArea_write,
        Customer_dataInfoSheet_create,

        Customer_anonymizeAddress,
        Customer_anonymizeContactInfo,

        Customer_Tours_read,

        Invoice_read,
        Invoice_info_read,
        Invoice_info_write,
        Invoice_info_create,
        Invoice_info_print,
        Invoice_markAsPayed_write,
        Invoice_paymentReminder_read,
        Invoice_paymentReminder_write,
        Quote_read,
        Quote_create,
        Quote_delete,
        Quote_info_read,
        Quote_info_write,
        Quote_info_print,

        SMS_send_write, 

        Calllog_read,
        Calllog_notifications_read,
        Calllog_callInfo_write,
        Calllog_canInitCall,

        Claire_fileList_read,

        LiveMap_read,

        Inventory_read,
        Inventory_createNew_general,
        Inventory_createNew_newType,
        Inventory_createNew_changeType,
        Inventory_createNew_TA,


        Machina_read,
        Machina_createNew,
        Machina_edit_write,

        Employee_owndata_read,
        Employee_data_read,
        Employee_data_create,
        Employee_data_write,
        Employee_data_createAtlas,
        Employee_worktimedocu_read,
        Employee_data_resetPassword,
        Employee_data_banking_read,
        Employee_data_bankingWages_read,
        Employee_data_general,

        Wicw_graph_read,
        Wicw_table_foreign_read,
        Wicw_table_foreign_write,

        Wages_list_foreign_read,
        Wages_data_foreign_create,
        Wages_data_foreign_write,
        Wages_data_foreign_read,
        Wage_list_show_inactiveE,

        Svnet_read,
        Svnet_write,
        Svlfg_read,

        Absences_foreign_read,
        Absences_ctx_menu,
        Absences_foreign_create,

        JobApplications_read,
        JobApplications_older_read,
        JobApplications_status_write,
        JobApplications_write,

        Assignments_done_foreign_read,
        Assignments_done_write,
        Flyer_old_foreign_read,
        Assignments_print_list,

        Flyer_list_read, 
        Flyer_list_atlasButton,

        Finance_list_franchiseInvoices_read,

        Assignments_checklistTemplate_edit,

        /// <summary>
        /// Emily_Atlas_write is the last value, 113; append new members after it.
        /// </summary>
        Emily_Atlas_read,
        Emily_Atlas_past_read,
        Emily_Atlas_write


    }
}
