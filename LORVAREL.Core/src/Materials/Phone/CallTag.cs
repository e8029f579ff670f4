/*
 * Builds call-log tag keys and resolves tag nodes against them. LoadCallTagsKeys parses an
 * embedded tab-separated table into TagKey objects. For each key it derives the value type, the
 * list of allowed choices, a free-text flag, a default expiration and a background/foreground
 * colour pair shared by all keys of the same group. ParseTag reads one XML tag node and pairs its
 * raw value text with a key looked up in the list LoadCallTagsKeys returns. When that list is
 * null, ParseTag builds a fallback String key from the node's own keyname instead. Nothing is
 * cached, so each LoadCallTagsKeys call reparses the table and hands out colours again from the
 * start.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;

namespace LORVAREL.Core.Materials.Phone
{
    /// <summary>
    /// Stellt zentrale Operationen zum Umgang mit CallTag zu Verfügung
    /// </summary>
    public class CallTag
    {
        /// <summary>
        /// Erzeugt aus XML-Knoten des Calllog ein gefüllten CallTag samt passendem Tag-Key
        /// </summary>
        public static TagTuple ParseTag(XmlNode inline, List<TagKey> allkeys)
        {
            // The node must carry a keyname attribute. XmlAttributeCollection's string indexer
            // returns null for a missing attribute, so reading .Value would then throw a
            // NullReferenceException. The value attribute read further down has the same
            // requirement.
            var keyname = inline.Attributes["keyname"].Value;

            TagKey key = null;

            // A null list is the only case that creates a new key here. An empty but non-null list
            // goes to the lookup branch instead, finds nothing, and leaves key null.
            if (allkeys == null)
            {
                // The fallback passes the node's keyname as both of the first two constructor
                // arguments, with an empty group, String type, no choice list, white background,
                // black foreground and an expiration of 0. In the slot where LoadCallTagsKeys
                // passes its exclusive flag it passes false, the same value a table key gets when
                // its choices include FREITEXT.
                key = new TagKey(keyname, keyname, string.Empty, TagType.String, 0, 0, null, true, true, false, false, string.Empty, "#FFFFFF", "#000000", 0);
            }
            else
            {
                // The match is case-insensitive under the current culture and takes the first
                // match in list order, so if two keys share a code the one earlier in the list
                // wins. Example: a node with keyname "QUALICALL" finds a key whose KeyCode is
                // "qualicall". If nothing matches, key stays null and the tuple is still built,
                // with a null key, rather than throwing.
                key = allkeys.FirstOrDefault(x => x.KeyCode.Equals(keyname, StringComparison.CurrentCultureIgnoreCase));
            }

            // The value text is passed on exactly as written, whatever TagType the key declares.
            // For a node with keyname "misc_priceindication_notbinding" and value "120", the tuple
            // holds the string "120", not a decimal.
            var _taginfos = inline.Attributes["value"].Value;

            return new TagTuple(key, _taginfos);
        }

        /// <summary>
        /// Erstellt eine Liste der aktuell eingestellten Calltag-Keys. zuätzlich: Farbangg. für den CT-Manager
        /// </summary>
        public static List<TagKey> LoadCallTagsKeys()
        {
            // Each row is ten tab-separated cells ending in a tab before the CRLF; the columns are
            // read by position below. A row needs at least nine tabs or reading cells[9] throws
            // IndexOutOfRangeException. Rows made only of tabs act as separators and are skipped.
            // Row order matters in two ways: it is the order of the returned list, and it decides
            // which colour pair each group receives.
            string content = "#MA-Besprechung\temployee_talk\tstring\tInternes\t\t\t0\tAuftrag/Urlaub/Organisatorisches/Sonstiges\tInfo-Weitergabe von und für Mitarbeiter\t\r\n" +
                "#Qualicall\tqualicall\tstring\tKunde\t\t\t2\tsehr_zufrieden/zufrieden/okay/unzufrieden/nicht_erreicht\tZufriedenheitscheck Kundeneinsatz\t\r\n" +
                "#Kundendaten_erhalten\tcustomerdata_get\tnone\tKunde\t\t\t\t\tNeukunde im CRM angelegt\t\r\n" +
                "#Besichtigung_vereinbart\tvisit_appointed\tnone\tAuftrag\t\t\t\t\tBesichtigungstermin mit Kunden vereinbart\t\r\n" +
                "#Leistungsanfrage\tservice_request\tstring\tKunde\t\t\t\tSonstiges/Mehreres/Terrassenbau/Wegebau/Sturmschaden/Baumkontrolle/Gehölzschnittarbeiten/RasenMähen/UnkrautJäten/Poolbau/GeoInjektion/RandsteinSetzen/Hangsicherung/Entwässerung/Rasenkur/Rasenneuanlage/Bauberatung/Baumbearatung/Baumpflege/Obstbaumpflege/Dauerpflege/Bewässerungsanlage/Winterdienst-60m\tKundenauskunft über Leistungen LORVAREL\t\r\n" +
                "#Angebotsnachfass\tquote_followup\tnone\tKunde\t\t\t\t\tNachfrage über den Angebotsstatus durch LORVAREL\t\r\n" +
                "#ÄnderungAngebotsstatus\tquote_statuschange\tstring\tKunde\t\t\t\tAnnahme/Ablehnung/Wiedervorlage/NichtErreicht/SiehtGutAus\tAngebot angenommen oder abgelehnt\t\r\n" +
                "#Wiedervorlage\tmisc_reminder\tdatetime\tTechnisch\t\t\t\tDATUM\t?\t\r\n" +
                "#QualicallWunsch\tqualicall_enable\tstring\tKunde\t\t\t\tAblehnung/Aufnahme\tFrage an Kunden ob Qualicall gewünscht\t\r\n" +
                "#Organisatorisches\tmisc_orga\tnone\tTechnisch\t\t\t\t\tUniverselle Organisation\t\r\n" +
                "#ZuliefererGespräch\tsupplier_info\tstring\tTechnisch\t\t\t\tAnfrage/Annahme/Stornierung/Absage/Nachfrage/Sonstiges\tThema des Gespräch mit einem Zulieferer\t\r\n" +
                "#Terminverschiebung\tassignment_rescheduling\tstring\tAuftrag\t\t\t\tSchlechtWetter/Kundenwunsch/LORVAREL-Organisation/Sonstiges\tAllgemeine Terminänderungen\t\r\n" +
                "#Besichtigungsinfo\tvisit_info\tstring\tAuftrag\t\t\t\tFREITEXT\tHinweise für Besichtigung \t\r\n" +
                "#Anrufbeantworter\tmisc_voicemail\tnone\tTechnisch\t\t\t\tVoicemail hinterlassen/keine Voicemail/FREITEXT\t\t\r\n" +
                "#Bewerberanruf\tapplicant_info\tstring\tRecruiting\t\t\t\tNachfrage/Ablehnung/EinladungVG/Sonstiges\t\t\r\n" +
                "#AufnahmeRückrufbitte\trecall_requestfromx\tstring\tOrga\t\t\t\tMA-Name/Team/FREITEXT\tRückrufwunsch des Kunden\t\r\n" +
                "#AngebotErneutVerschickt\tquote_resend\t\tKunde\t\t\t\t\tErneute Zusendung des Angebotes\t\r\n" +
                "#RechnungErneutVerschickt\tinvoice_resend\t\tKunde\t\t\t\t\tErneute Zusendung der Rechnung\t\r\n" +
                "#Rückruf\trecall\t\tOrga\t\t\t\tWegenEMailAnfrage/AnrufAnfrage/Sonstiges\tLORVAREL ruft zurück\t\r\n" +
                "#FeedbackZuEinsatz\tassignment_feedback\tauftrag\tAuftrag\t\t\t\t12345\tKundenfeedback zum Einsatz\t\r\n" +
                "#Terminvereinbarung\tassignment_appointed\tauftrag\tAuftrag\t\t\t\t\tVereinbarung eines Termines (Besichtigung, Einsatz)\t\r\n" +
                "#Auftragssstornierung\tassignment_cancel\tauftrag\tAuftrag\t\t\t\tAUFTRAG XYZ\tStornierung des Auftrages durch Kunde/Zulieferer\t\r\n" +
                "#Stornierungsgrund\tcancel_reason\t\tKunde\t\t\t\tZuTeuer/KeineAngabe/AnderePläne/VerspäteteErstellung/SpätereUmsetzung/ZuKompliziert/ChemieHatNichtGestimmt/Persönliches/Eigenvornahme/Sonstiges\tGrund der Stornierung Kunde/Zulieferer\t\r\n" +
                "#LORVARELBittetUmZusendungVonFotos\tlorvarel_requestforphoto\t\tKunde\t\t\t\t\tBitte um Fotozusendung \t\r\n" +
                "#Flyerbeschwerde\tflyer_complaint\t\tTechnisch\t\t\t\tSperrvermerk_AdresseInBlacklistAufgenommen/Sperrvermerk_EinwurfTrotzSperrvermerk/UnfreundlicherMitarbeiter/FlyerNichtOrdnungsgemäßVerteilt/Sperrvermerk_AdresseNichtGeblacklisted\tBeschwerde über Einwurf des Flyers\t\r\n" +
                "#Kreditorenanfrage\tcreditor_request\t\tGeschäftspartner\t\t\t\t\t?\t\r\n" +
                "#Rechnungsanliegen\tinvoice_issue\t\tKunde\t\t\t\tAdressänderung/Fakturierungsfehler/Debitorenänderung\tRechnungsanpassung\t\r\n" +
                "#Verspätungsanzeige\tassignment_delay\t\tAuftrag\t\t\t\t5min/10/min/15min/20min/30min/60min/>60min.\tVerspätung bei Einsatz oder Besichtigung\t\r\n" +
                "#Rechnungserinnerung\tinvoice_reminder\t\tKunde\t\t\t\t\tFragen zum Rechnungsbegleich\t\r\n" +
                "#BeantwortungAllgemeineFragen\tmisc_answerquestion\t\tKunde\t\t\t\t\tBeantwortung allgemeiner Kundenanliegen\t\r\n" +
                "#KundeRuftZurück\tcustomer_willcallback\t\tTechnisch\t\t\t\t<60Min/heute/morgen/demnächst/Sontiges\tKunde meldet sich erneut\t\r\n" +
                "#Umplanung\tassignment_replan\t\tAuftrag\t\t\t\t\tAuftrag / Besichtigung wird verschoben\t\r\n" +
                "#AktualisierungKundendaten\tcustomer_updatedata\t\tKunde\t\t\t\tVorname/Nachname/Arbeitsadresse/...\tÄnderung von Kundendaten\t\r\n" +
                "#UnverbindlichePreisangabe\tmisc_priceindication_notbinding\tdecimal\tKunde\t\t\t\tFREITEXT-ZAHL\tUngefähre Preisauskunft (unverbindlich)\t\r\n" +
                "#UnverbindlichePreisangabeEPGP-1T\tmisc_priceindication_fullday_notbinding\tdecimal\tKunde\t\t\t\tFREITEXT-ZAHL\tPreisauskunft EP 1 Tag unverbindlich\t\r\n" +
                "#UnverbindlichePreisangabeEPGP-0,5T\tmisc_priceindication_halfday_notbinding\tdecimal\tKunde\t\t\t\tFREITEXT-ZAHL\tPreisauskunft EP 0,5 Tag unverbindlich\t\r\n" +
                "#AuftraggeberFrage\tcustomer_question\t\tKunde\t\t\t\tFakturierungOffenerPosten\tKundenanfrage zum Einsatz / Rechnung\t\r\n" +
                "#Sozialversicherung\tmisc_social_insurance\t\tSonstiges\t\t\t\t\t?\t\r\n" +
                "#TeleBesprechung\tmisc_tele_meeting\t\tTechnisch\t\t\t\tAngebot/Bauplan/Laboruntersuchung/Baumkontrolle/Sonstiges\t?\t\r\n" +
                "#ErinnerungBestätigungDerAB\tassignment_ac_reminder\t\tAuftrag\t\t\t\t\tHinweis an Kunden zur fehlenden AB\t\r\n" +
                "#Krankmeldung\temployee_sick_note\t\tInternes\t\t\t\tMITARBEITERNAME\tMitarbeiter meldet sich Krank\t\r\n" +
                "#ErgänzungAngebot\tquote_extra\tint\tKunde\t\t\t\t17010001\tHinzufügen neuer Positionen in Angebot\t\r\n" +
                "#ErgänzungAuftrag\tassignment_extra\tint\tAuftrag\t\t\t\t12345\t?\t\r\n" +
                "#NachfrageOptionalerLeistungen\tassignment_request_optional_services\t\tAuftrag\t\t\t\t\tSpezifizierung optionaler Leistungen \t\r\n" +
                "#BesichtigungspauschaleKritik\tvisit_fee_complaint\t\tKunde\t\t\t\t\tUnverständnis bzgl. Besichtigungspauschale\t\r\n" +
                "#HinweisStornierungsgebühren\tassignment_cancel_fee_stated\t\tKunde\t\t\t\t25/30/40/50/FREITEXT-ZAHL\tHinweis auf die Nebenabreden\t\r\n" +
                "#Rabattvereinbarung\tcustomer_discount_agreement\t\tKunde\t\t\t\tFREITEXT\tGewährung Rabatt nach Absprache\t\r\n" +
                "#Besichtigung\tvisit\tauftrag\tAuftrag\t\t\t\t12345\tVor-Ort Kundenwuschaufnahme\t\r\n" +
                "#Auftrag\tassignment\tauftrag\tAuftrag\t\t\t\t\tUniverselle Infos Auftrag \t\r\n" +
                "#Dünger\tstock_fertilizer\t\tInventar\t\t\t\t\tUniverselle Infos Dünger\t\r\n" +
                "#Laboruntersuchung\tmisc_laboratory_examination\t\tInteresse\t\t\t\t\tKundenanfrage Laboruntersuchung\t\r\n" +
                "#Baumkontrolle\tassignment_treecontrol\t\tInteresse\t\t\t\t\tKundenanfrage Baumkontrolle\t\r\n" +
                "#FalscheNummer\tmisc_wrongnumber\t\tSonstiges\t\t\t\t\tAnrufer / LORVAREL falsche Nummer gewählt\t\r\n" +
                "#Folgeaufträge\tassignment_followup_order\t\tAuftrag\t\t\t\tbesprochen/gebucht\tWeiterer Kundeneinsatz besprochen / gebucht\t\r\n" +
                "#RatenzahlungVereinbart\tdebitor_payment_by_installments_agreement\tint\tKunde\t\t\t\t301003\tNach Absprache mit GF Teilzahlung vereinbart\t\r\n" +
                "#TelefonischeMahnung\tdebitor_dunning_byphone\tint\tKunde\t\t\t\t301003\tZahlungserinnerung im Gespräch mit Kunden\t\r\n" +
                "#Spam\tmisc_spam\t\tSonstiges\t\t\t\t\tWerbeanrufe divers\t\r\n" +
                "#Geisteranruf\tmisc_phantomcall\t\tSonstiges\t\t\t\t\tAnruf ohne Substanz (Inhalt)\t\r\n" +
                "#Vertriebscall\tmisc_telephone_selling_call\t\tSonstiges\t\t\t\t\tTelefonischer Verkaufsversuch von außen\t\r\n" +
                "#verwählt\tmisc_missdial\t\tSonstiges\t\t\t\t\tAnrufer / LORVAREL verwählt\t\r\n" +
                "#Schadensmeldung\tmisc_loss_advice\t\tInternes\t\t\t\tFREITEXT\tDurch Mitarbeiter gemedeter Schaden\t\r\n" +
                "#Versicherungsschaden\tmisc_damage_insurance\t\tKunde\t\t\t\t\tDurch Mitarbeiter verursachter Schaden \t\r\n" +
                "#Sturmschaden\tmisc_damage_storm\t\tKunde\t\t\t\t\tKunde meldet einen Sturmschaden\t\r\n" +
                "#AngebotWirdZugesandt\tquote_send\t\tKunde\t\t\t\theute/zeitnah/7Tage/14Tage/>14Tage\tAngebot wird erstellt und zugesendet\t\r\n" +
                "#Nachverhandlungsversuch\tcustomer_renegotiation_try\t\tKunde\t\t\t\t\tKunde wünscht Preisminderung\t\r\n" +
                "#MitteilungAnAG\tcustomer_notice_to_client\t\tKunde\t\t\t\tAngebotIstUnterwegs\t?\t\r\n" +
                "#NachfassDokument\tcustomer_somedocument_followup\t\tKunde\t\t\t\tFREITEXT\t? (Ist womöglich ein entsprechender Calllog-Eintrag gemeint?)\t\r\n" +
                "#Mitarbeiterbewertung\tassignment_rating_employee\t\tAuftrag\t\t\t\t\tRücksprache bzgl. neg. Kundenbewertung\t\r\n" +
                "#Managemendkritik\tassignment_criticism_management\t\tAuftrag\t\t\t\t\tAufnahme Kritik Auftragsplanung\t\r\n" +
                "#SuchtAnderenDL\tcustomer_searches_other_dl\t\tKunde\t\t\t\t\tKunde entscheidet sich für andere Firma \t\r\n" +
                "#Privat\tmisc_private\t\tSonstiges\t\t\t\t\tPrivater Anruf von / an MA\t\r\n" +
                "#AufnahmeKundendaten\tcustomer_add_data\t\tKunde\t\t\t\t\t\t\r\n" +
                "#Noteinsatz\tassignment_is_emergency\t\tAuftrag\t\t\t\t\tUmgehende Terminierung erforderlich \t\r\n" +
                "#Rückfrage\tcustomer_question_further\t\tKunde\t\t\t\t\tUniverselle Rückfragen Von Kunden / LORVAREL \t\r\n" +
                "#AnfrageDauerpflege\tassignment_recurring\t\tKunde\t\t\t\t\tKunde erfragt Konditionen Dauerpflege\t\r\n" +
                "#AuftraggeberMeldetSichWieder\tassignment_client_call_again\t\tKunde\t\t\t\t\tAuftraggeber ruft zurück\t\r\n" +
                "#KurzfristigeBuchung\tassignment_lastminute_order\t\tAuftrag\t\t\t\t\tkurzfr. Buchung bei freier Kapazität\t\r\n" +
                "#KurzfristigeErweiterung\tassignment_lastminute_change\t\tAuftrag\t\t\t\t\tkurtfr. Positionserweiterung im Angebot\t\r\n" +
                "#KurzfristigeVerlängerungEinsatz\tassignment_lastminute_extend\t\tAuftrag\t\t\t\t12345\tkurzfr. Aufstockung der Arbeitszeiten\t\r\n" +
                "#Kundennachfrage\tcustomer_request\t\tKunde\t\t\t\t\t\t\r\n" +
                "#Ärger\tmisc_trouble\t\tBeschreibung\t\t\t\t\tVerärgerter Kunde\t\r\n" +
                "#Diskussion\tmisc_discussion\t\tBeschreibung\t\t\t\t\tDiskussionsfreudiger Kunde\t\r\n" +
                "#Streit\tmisc_conflict\t\tBeschreibung\t\t\t\t\tEskalierendes Kundengespräch\t\r\n" +
                "#AndrohungRechtsstreitDurchAuftraggeber\tlegal_lawsuit_threat_bycustomer\t\tBeschreibung\t\t\t\t\tBereits Eskaliertes Kundengespräch \t\r\n" +
                "#AndrohungRechtstreitDurchLORVAREL\tlegal_lawsuit_threat_bygzw\t\tSonstiges\t\t\t\t\tLORVAREL legt Rechtsmittel ein \t\r\n" +
                "#HinweisVorkassenzahlung\tassignment_prepayment_stated\t\tKunde\t\t\t\tFREITEXT-ZAHL\tKunde wurde auf Vorkasse hingewiesen\t\r\n" +
                "#HatSichErledigt\tmisc_already_taken_care_of\t\tTechnisch\t\t\t\t\t?\t\r\n" +
                "#SchlechteVerbindung\tmisc_bad_connection\t\tTechnisch\t\t\t\t\tSchlechte Anrufqualität\t\r\n" +
                "#Test\tmisc_test\t\tTechnisch\t\t\t\t\t?\t\r\n" +
                "#Mitarbeiteranfrage\temployee_request\t\tInternes\t\t\t\tLohnabrechnung/Überweisung/Vertrag/Arbeitszeiten/Kündigung\tAllgemeine Anliegen MA an LORVAREL\t\r\n" +
                "#WerkzeugVergessen\tassignment_tool_forgotten\t\tAuftrag\t\t\t\tFREITEXT\tMA vergisst Equipment \t\r\n" +
                "#Beschwerde\tcustomer_complaint\t\tKunde\t\t\t\tQualität/MA-Kompetenz/Projektlaufzeit/Wartezeit/Administration\tUniverselle Beschwerde des Kunden\t\r\n" +
                "#Danksagung\tcustomer_thanks_to_lorvarel\t\tKunde\t\t\t\t\tWertschätzender Kunde\t\r\n" +
                "#Franchiseanfrage\tfranchise_request\t\tFranchise\t\t\t\t\t\t\r\n" +
                "\t\t\t\t\t\t\t\t\t\r\n" +
                "#MöchteBesichtigungVermeiden\tcustomer_wishes_for_no_visit\t\tKunde\t\t\t\t\tVerweigerung Besichtigungsvorschlag Kunde\t\r\n" +
                "#LehntBesichtigungspauschaleAb\tvisit_fee_rejection\t\tKunde\t\t\t\t\tVerweigerung Besichtigungspauschale\t\r\n" +
                "#Weiterempfehlung\tcustomer_recommendation\t\tKunde\t\t\t\t\tLORVAREL wurde empfohlen \t\r\n" +
                "#@KOLLEGENNAME\temployee_ref\t\tInternes\t\t\t\t\t?\t\r\n" +
                "#NetterKontakt\tmisc_friendly_contact\t\tBeschreibung\t\t\t\t\tDer Anrufer ist nett\t\r\n" +
                "#VerlängerungGültigkeitAngebot\tquote_valid_period_extend\t\tKunde\t\t\t\t17010001\tKunde erbittet Bedenkzeit\t\r\n" +
                "#Interesse\tcustomer_interest\t\tKunde\t\t\t\tsehr_niedrig/eher_niedrig/normal/eher_hoch/sehr_hoch\tUniverselles Interesse an LORVAREL-Leistung\t\r\n" +
                "#BesorgungsanfrageZulieferer\tsupplier_quote_request\t\tGeschäftspartner\t\t\t\t\tLORVAREL stellt Angebotsanfrage\t\r\n" +
                "#BestellungZulieferer\tsupplier_order\t\tGeschäftspartner\t\t\t\t\tLORVAREL bestellt bei Zulieferer\t\r\n" +
                "#KaufabschlussZulieferer\tsupplier_order_transaction_finished\t\tGeschäftspartner\t\t\t\t\tLORVAREL veranlasst Zahlung\t\r\n" +
                "#GewünschtesKommunikationsmittel\tcustomer_favorite_communication_medium\t\tKunde\t\t\t\tPostalisch/E-Mail/Sonstiges\tKunde äußert Kommunikationsweg\t\r\n" +
                "#MA-Austausch\temployee_swap\t\tInternes\t\t\t\t\tAustausch eines Mitarbeiters\t\r\n" +
                "#Gesprächsstimmung\tmisc_mood\t\tBeschreibung\t\t\t\tFreundliches Gespräch/Sehrfreundliches Gespräch/Unfreundliches Gespräch/Sehr Untreundliches Gespräch/FREITEXT\t\t\r\n" +
                "#RabattAngeboten\tcustomer_offer_discount\t\tKunde\t\t\t\t\tNach Absprache mit GF  Rabatt\t\r\n" +
                "#WinterrabattAngeboten\tcustomer_offer_discount_winter\t\tKunde\t\t\t\t\tNach Absprache mit GF  Winterrabatt\t\r\n" +
                "#LORVAREL-Weiterleitung\tinternal_lorvarel_redirection\t\tInternes\t\t\t\tGESCHÄFTSSTELLEN-AUSWAHL\tKunde für anderes Vertragsgebiet\t\r\n" +
                "#SonderrabattAngeboten\tcustomer_offer_discount_special\t\tKunde\t\t\t\t\tNach Absprache mit GF Sonderrabatt\t\r\n" +
                "#AngebotserstellungVerzögertSich\tquote_delayed\t\tKunde\t\t\t\t\tAngebot wird verspätet erstellt\t\r\n" +
                "\t\t\t\t\t\t\t\t\t\r\n" +
                "#Caller\tcaller\tstring\tGesprächspartner\t\t\t\tVersicherung/Kundenlead/Bewerber*in/Zulieferer/Händler/Kund*in/Franchisenetzwerk/Nachunternehmer/Dienstleister*in/Mitarbeiter*in/Behörde/Bildungseinrichtung/Vermieter/Behördenanruf/Vertriebscaller/AgenturFürArbeit/Finanzamt/Steuerberater/SystembetriebLORVAREL/Systemzentrale/FREITEXT\tDer Gesprächspartner\t\r\n" +
                "#SchadensmeldungAuftraggeber\tdamgereport_by_customer\t\tKunde\t\t\t\t\tKunde meldet Schäden durch MA LORVAREL\t\r\n" +
                "#SchadensmeldungVersicherer\tdamgereport_by_insurance\t\tInternes\t\t\t\t\tLORVAREL meldet Versicherung Schaden\t\r\n" +
                "#HinweisBesichtigungspauschale\tvisit_fee_hint\t\tKunde\t\t\t\t\tLORVAREL erklärt Kd Besichtigungspauschale\t\r\n" +
                "#HinweisKostenloseBesichtigung\tvisit_fee_free_hint\t\tKunde\t\t\t\t\tLORVAREL verzichtet auf Besichtigungspauschale\t\r\n" +
                "#KostenloseBesichtigung\tvisit_fee_free\t\tAuftrag\t\t\t\t\tLORVAREL verzichtet auf Besichtigungspauschale\t\r\n" +
                "#Aufgelegt\tmisc_hangup\t\tBeschreibung\t\t\t\t\tAbbruch Telefonat\t\r\n" +
                "\t\t\t\t\t\t\t\t\t\r\n" +
                "#Praktikumsanfrage\tinternal_intern_request\t\tInternes\t\t\t\tInformiert/EIngeladen/Ablelehnt/FREITEXT\tBewerberanfrage Praktikum\t\r\n" +
                "#FremdeAngebote\tmisc_foreign_quote\t\tOrga\t\t\t\t\t?\t\r\n" +
                "#Kundenstimmung\tcaller_mood\t\tBeschreibung\t\t\t\twartend/genervt/verständnisvoll/frech/unhöflich/FREUTEXT\tGemütszustand Kunde\t\r\n" +
                "\t\t\t\t\t\t\t\t\t\r\n" +
                "#OhneAB\tassignment_ac_without\t\tAuftrag\t\t\t\t\tSondervereinbarung mit Kunden\t\r\n" +
                "#JuristischesKnowhow\tcustomer_jur_knowhow\t\tKunde\t\t\t\t\t\t\r\n" +
                "#Drohung\tcaller_threat\t\tBeschreibung\t\t\t\t\tDer Gesprächspartner droht/versucht zu drohen\t\r\n" +
                "#KundeWünschtKeinenKontaktMehr\tcustomer_no_contact\t\tKunde\t\t\t80\t\tEnde der Geschäftsbeziehung mit Kunde\t\r\n" +
                "#Gutschein\tinternal_voucher\t\tInternes\t\t\t\tAnfrage/Verkauft/Einlösewunsch/Sonstiges\tNach Absprache mit GF Gutschein\t\r\n" +
                "#Jahrespauschale\tintenral_price_for_year\t\tAuftrag\t\t\t\t\t?\t\r\n" +
                "#Fax\tmisc_fax\t\tSonstiges\t\t\t\t\t?\t\r\n" +
                "#Zahlungserinnerung\tmisc_doc_payment_reminder\t\tBeschreibung\t\t\t\t\t\t\r\n" +
                "#Mahnung\tmisc_doc_payment_dunning\t\tBeschreibung\t\t\t\t\t\t\r\n" +
                "#Geburtstagsglückwünsche\tmisc_happy_birthday\t\tKunde\t\t\t\t\tGlückwunsche an Stammkunden\t\r\n" +
                "#Genesungswünsche\tmisc_getwell_wishes\t\tBeschreibung\t\t\t\t\tGenesungswünsche an Stammkunden\t\r\n" +
                "#Nachbarschaftsstreit\tcustomer_neighborhood_beef\t\tKunde\t\t\t\t\tKundenhinweis auf Nachbarschaftsstreit\t\r\n" +
                "#EntsorgungGewünscht\tassignment_disposal_requested\t\tAuftrag\t\t\t\t\tKunde beauftrgt Entsorgung durch LORVAREL\t\r\n" +
                "#EntsorgungUnerwünscht\tassignment_disposal_not_requested\t\tAuftrag\t\t\t\t\tKunde wünscht keine Entsorgung\t\r\n" +
                "#Rückrufversuch\trecall_try\t\tOrga\t\t\t\tEinfach/Mehrfach\tvergebliche Rückrufversuche durch LORVAREL\t\r\n" +
                "#Hinweis_könnte_knapp_werden\tassignment_could_be_close\t\tAuftrag\t\t\t\t\t\t\r\n" +
                "#WillZukünftigWiederBuchen\tcustomer_wishes_to_order_again\t\tKunde\t\t\t\t\tWiederbelebte Geschäftsbeziehung \t\r\n" +
                "#AnruferLügt\tcaller_lies\t\tKunde\t\t\t\t\tPharisäischer Kunde\t\r\n" +
                "#WünschtPersönlichesGesprächMitVorgesetzten\tmisc_asks_to_talk_to_admin\t\tInternes\t\t\t\t\tKunde wünscht Kontakt zur höheren Instanz\t\r\n" +
                "#AnbahnungZulieferer\tsupplier_initiation\t\tInternes\t\t\t\t\tPotentielle Geschäftsbeziehung\t\r\n" +
                "#VerhandlungZulieferer\tsupplier_negotiation\t\tInternes\t\t\t\t\tKonditionsverhandlungen Zulieferer\t\r\n" +
                "#Internes\tinternal\t\tInternes\t\t\t\t\tInterne Belange\t\r\n" +
                "\t\t\t\t\t\t\t\t\t\r\n" +
                "#BuchungPuLV-Auftrag\tassignment_pulv\t\tAuftrag\t\t\t\t\tDirektbuchung am Telefon / Besichtigung / Einsatz nach Pulv\t\r\n" +
                "#MitarbeiterFörderung\tinternal_employee_promotion\t\tInternes\t\t\t\t\tAG / AN Förderung durch Kostenträger\t\r\n" +
                "#Angebotsanfrage\tquote_request\t\tKunde\t\t\t\t\tKunde wünscht Angebot über Leistung LORVAREL\t\r\n";

            // There are sixteen colour pairs (background, foreground), and each new key group
            // takes the next one in order of first appearance. A seventeenth distinct group would
            // make Dequeue throw, so adding a group to the table needs a colour pair added here
            // too.
            Queue<Tuple<string, string>> _clrs = new Queue<Tuple<string, string>>();
            _clrs.Enqueue(new Tuple<string, string>("#FF0000", "#FFFFFF"));
            _clrs.Enqueue(new Tuple<string, string>("#0000FF", "#FFFFFF"));
            _clrs.Enqueue(new Tuple<string, string>("#00FF00", "#000000"));
            _clrs.Enqueue(new Tuple<string, string>("#A9A9A9", "#FFFFFF"));
            _clrs.Enqueue(new Tuple<string, string>("#E0FFFF", "#000000"));
            _clrs.Enqueue(new Tuple<string, string>("#FFE4E1", "#000000"));
            _clrs.Enqueue(new Tuple<string, string>("#00FFFF", "#000000"));
            _clrs.Enqueue(new Tuple<string, string>("#FF4500", "#000000"));
            _clrs.Enqueue(new Tuple<string, string>("#DA70D6", "#000000"));
            _clrs.Enqueue(new Tuple<string, string>("#8A2BE2", "#FFFFFF"));
            _clrs.Enqueue(new Tuple<string, string>("#D2691E", "#FFFFFF"));
            _clrs.Enqueue(new Tuple<string, string>("#556B2F", "#FFFFFF"));
            _clrs.Enqueue(new Tuple<string, string>("#B8860B", "#FFFFFF"));
            _clrs.Enqueue(new Tuple<string, string>("#4B0082", "#FFFFFF"));
            _clrs.Enqueue(new Tuple<string, string>("#F0F8FF", "#000000"));
            _clrs.Enqueue(new Tuple<string, string>("#483D8B", "#FFFFFF"));

            List<TagKey> list = new List<TagKey>();
            // This dictionary remembers the colour pair already given to each group. With the
            // default string comparer, group names are compared ordinally and case-sensitively, so
            // "Kunde" and "kunde" would count as two groups and take two pairs from the queue.
            Dictionary<string, Tuple<string, string>> _kg_clrs = new Dictionary<string, Tuple<string, string>>();

            // Splitting only on '\n' leaves a '\r' at the end of every row. Because each row ends
            // with a tab before the line break, that '\r' lands in cells[9] and the description in
            // cells[8] stays free of it. The text after the final '\n' becomes one more, empty,
            // element.
            var entries = content.Split('\n');
            foreach (var calltag in entries)
            {
                // This skips the empty element after the last line break, and also the separator
                // rows, which contain only tabs and '\r' and so count as whitespace. Skipped rows
                // add no key and take no colour pair.
                if (string.IsNullOrWhiteSpace(calltag)) continue;

                // Split keeps empty fields, so runs of consecutive tabs produce empty strings and
                // every column keeps a fixed index even when cells are blank.
                var cells = calltag.Split('\t');
                var keycode = cells[0];                     /* Kurzbezeichnung des Keys */
                var keyname = cells[1];                     /* normaler Name */
                var typecode = cells[2];                    /* typisierter Inhalt des ChildNodes 'value' ... <tag keyname="assignment_feedback" value="12345"> */
                var keygroup = cells[3];                    /*  CT_Key Gruppierung */
                var text_slkgroup = cells[4];               /* Spezialgruppe je Themensegment */
                var text_hidegroup = cells[5];              /* Spezialgruppe je Status der Ausblendung */
                var defaultexp = cells[6];                  /* default-expiration */
                var warning = cells[7];                     /* Auswahlwerte getrennt durch '/', "FREITEXT" steht für Freitext */
                var description = cells[8];                 /* Beschreibung des Keys */
                var _category = cells[9];                   /* Kategorie */

                // Trim('#') strips '#' from both ends only: "#Qualicall" becomes "Qualicall", and
                // "#@KOLLEGENNAME" becomes "@KOLLEGENNAME", with inner characters such as '@' or
                // '-' left in place.
                keycode = keycode.Trim('#');
                // An empty name cell falls back to the trimmed short code, and an empty group cell
                // to "misc". Both are applied before the group is used for colour lookup.
                keyname = string.IsNullOrWhiteSpace(keyname) ? keycode : keyname;
                keygroup = string.IsNullOrWhiteSpace(keygroup) ? "misc" : keygroup;
                /* TYP SETTING DES TAGS */
                TagType tp = TagType.None;
                // Types are matched exactly and case-sensitively. "auftrag" maps to Int like
                // "int", and "datetime" is stored as String. An explicit "none" stays None even
                // when a choice cell is filled, as in the misc_voicemail row. An empty type
                // becomes String only if the choice cell has text: recall gets String from its
                // three options, while quote_resend stays None. Any other, unrecognised code keeps
                // the initial None.
                if (typecode == "string")
                    tp = TagType.String;
                else if (typecode == "bool")
                    tp = TagType.Bool;
                else if (typecode == "none")
                    tp = TagType.None;
                else if (typecode == "int" || typecode == "auftrag")
                    tp = TagType.Int;
                else if (typecode == "decimal")
                    tp = TagType.Decimal;
                else if (typecode == "datetime")
                    tp = TagType.String;
                else if (string.IsNullOrEmpty(typecode))
                {
                    // überprüfung,, ob ein string vorgegeben ist, falls ja → erzwinge Typ
                    if (!string.IsNullOrWhiteSpace(warning))
                        tp = TagType.String;
                    else
                        tp = TagType.None;
                }

                /* CONTENT SETTING DES TAGS */
                List<string> content_of_freetext = null;
                // A key is exclusive (its choices only) unless a "FREITEXT" option is present.
                bool exclusive = true;
                // Only String keys get a choice list. Choice cells on Int or None keys are
                // ignored: for example "12345" on assignment_feedback, "17010001" on quote_extra,
                // and the options on misc_voicemail. Such keys keep a null list and exclusive
                // true.
                if (tp == TagType.String)
                {
                    /* soll als string getypt werden, prüfe ob überhaupt eine Auswahl hinterlegt wurde, wenn ja übermittle warning und aktiviere Freitext, falls nötig */
                    if (!string.IsNullOrWhiteSpace(warning))
                    {
                        content_of_freetext = new List<string>();
                        // Each choice is split on '/' and trimmed. For qualicall,
                        // "sehr_zufrieden/zufrieden/okay/unzufrieden/nicht_erreicht" gives five
                        // choices with exclusive still true.
                        var entries_warn = warning.Split('/');
                        foreach (var warn in entries_warn)
                        {
                            // Only the exact trimmed token FREITEXT clears exclusive, and it is
                            // not added to the list. Tokens such as FREITEXT-ZAHL or MA-Name are
                            // kept as ordinary choices. For misc_mood, the four mood phrases
                            // become choices and exclusive turns false.
                            if (warn.Trim() == "FREITEXT") exclusive = false; // nur diese Option wird als Freitext ausgewertet
                            else content_of_freetext.Add(warn.Trim()); //  best. Begriff der nur wird als Entscheidung in der DDL übernommen)
                        }
                        // A choice cell holding only FREITEXT, as on visit_info, leaves the list
                        // empty. It is reset to null, so such keys end up with no choices and
                        // exclusive false, not with an empty list.
                        if (content_of_freetext.Count == 0) content_of_freetext = null;
                    }
                }
                // An empty or non-numeric expiration cell falls back to 30, but any number that
                // parses is kept, even 0. So employee_talk gets 0, qualicall 2 and
                // customer_no_contact 80, while every row with a blank cell gets 30.
                if (!int.TryParse(defaultexp, out int _dfexp)) _dfexp = 30;
                // Colours belong to a group, not to a key, and are handed out in order of first
                // appearance: Internes (first row) takes the first pair, Kunde the second, Auftrag
                // the third, and every later Kunde key reuses Kunde's pair. The table currently
                // has thirteen distinct groups, so three pairs are left over. Moving a row so that
                // a different group appears first shifts the colours of all groups after it.
                if (!_kg_clrs.TryGetValue(keygroup, out var clr))
                {
                    clr = _clrs.Dequeue();
                    _kg_clrs.Add(keygroup, clr);
                }
                // Item1 is used as the background colour and Item2 as the foreground, following
                // the order of the pairs in the queue.
                var backclr = clr.Item1;
                var foreclr = clr.Item2;
                // Keys are added in table order, which is also the order ParseTag searches. The
                // display name is passed first and the trimmed short code second. The two zeros
                // and the true, true, false flags are the same for every table key and for
                // ParseTag's fallback.
                list.Add(new TagKey(keyname, keycode, keygroup, tp, 0, 0, content_of_freetext, true, true, false, exclusive, description, backclr, foreclr, _dfexp));
            }

            // A new list is built on every call, so changing the returned list or its keys does
            // not affect later calls, and each caller holds its own key objects.
            return list;
        }
    }
}
