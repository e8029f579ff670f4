/*
 * Holds the known countries and the process-wide current country, and resolves a country from a
 * code, a German name or a telephone prefix. A static constructor builds six detailed entries and
 * a second, fallback list parsed from an embedded tab-separated table. Every lookup checks the
 * detailed entries before the fallback ones, so a country present in both resolves to its detailed
 * instance. SetCoutryInfo replaces the current country and notifies subscribers in rounds, letting
 * a handler ask to be called again after the others have run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Values.CountryInfos
{
    public static class CountryInfo
    {
        /// <summary>
        /// Detailed entries built with postal-code rules and a mobile-number matcher; each is also
        /// reachable through its public property and is listed in _allCountries.
        /// </summary>
        private static ICountryInfo _countryInfo_de_DE;
        private static ICountryInfo _countryInfo_de_CH;
        private static ICountryInfo _countryInfo_de_AT;
        private static ICountryInfo _countryInfo_de_LU;
        private static ICountryInfo _countryInfo_de_LI;
        private static ICountryInfo _countryInfo_nl_NL;

        /// <summary>
        /// Lookup tables: the code maps use the default ordinal, case-sensitive comparer and rely
        /// on callers upper-casing the key, while the name maps ignore case.
        /// </summary>
        private static readonly Dictionary<string, ICountryInfo> _countryCodeCountryInfoMap;
        private static readonly Dictionary<string, ICountryInfo> _countryCodeCountryInfoMapFallBack;
        private static readonly Dictionary<string, ICountryInfo> _countryNameCountryInfoMap;
        private static readonly Dictionary<string, ICountryInfo> _countryNameCountryInfoMapFallBack;
        private static ICountryInfo[] _allCountries;
        /// <summary>
        /// Entries from the embedded table, in table order; the prefix search depends on that
        /// order.
        /// </summary>
        private static List<ICountryInfo> _allFallBack;

        /// <summary>
        /// Scans the detailed entries in array order, then the fallback list in table order, and
        /// returns the first whose dialing code begins the input, or null when none does. Order
        /// decides ties: "44..." yields Großbritannien rather than Guernsey or Jersey, and
        /// "1212..." yields Kanada, which precedes Vereinigte Staaten in the table.
        /// </summary>
        public static ICountryInfo GetCountryInfoFromTelephonePrefix(string prefix) => _allCountries.FirstOrDefault(x => StringHelper.StartsWithInvariant(prefix, x.InternationalDialingCode)) ?? _allFallBack.FirstOrDefault(x => StringHelper.StartsWithInvariant(prefix, x.InternationalDialingCode));

        /// <summary>
        /// Runs once before first use of the type; the fallback maps can only be filled after
        /// LoadOtherCountries returns.
        /// </summary>
        static CountryInfo()
        {
            _countryInfo_de_DE = new CountryInfoSimple("Deutschland", "DE", 276, "49", 5, "0123456789".ToCharArray(), "de-DE",
                new CountryInfoSimple.IsMatchCheckerStringStartsWith_HashSet(new[]
                {
                    "015", "016", "017"
                }));

            _countryInfo_de_CH = new CountryInfoSimple("Schweiz", "CH", 756, "41", 4, "0123456789".ToCharArray(), "de-CH",
                new CountryInfoSimple.IsMatchCheckerStringStartsWith_HashSet(new[]
                {
                    "075", "076", "077", "078", "079"
                }));

            _countryInfo_de_AT = new CountryInfoSimple("Österreich", "AT", 40, "43", 4, "0123456789".ToCharArray(), "de-AT",
                new CountryInfoSimple.IsMatchCheckerStringStartsWith_HashSet(new[]
                {
                    "0650", "0651", "0652", "0653", "0655", "0657", "0659", "0660", "0661", "0663", "0664", "0665", "0666", "0667",
                    "0668", "0669", "0670", "0671", "0672", "0673", "0674", "0675", "0676", "0677", "0678", "0679", "0680", "0681",
                    "0682", "0683", "0684", "0685", "0686", "0687", "0688", "0689", "0690", "0691", "0692", "0693", "0694", "0695",
                    "0696", "0697", "0698", "0699"
                }));

            _countryInfo_de_LU = new CountryInfoSimple("Luxemburg", "LU", 442, "352", 4, "0123456789".ToCharArray(), "de-LU",
                new CountryInfoSimple.IsMatchCheckerStringStartsWith_HashSet(new[]
                {
                    "06"
                }));
            
            // Liechtenstein uses a delegate instead of a fixed-length prefix set; leading zeros
            // are trimmed first, so "0791..." becomes "791..." and matches "7". Unlike the prefix
            // set, this delegate does not guard against a null string.
            _countryInfo_de_LI = new CountryInfoSimple("Liechtenstein", "LI", 438, "423", 4, "0123456789".ToCharArray(), "de-LI",
                 new CountryInfoSimple.IsMatchCheckerFromDelegate<string>(x => x.TrimStart('0').StartsWithInvariant("7") || x.TrimStart('0').StartsWithInvariant("664")));

            _countryInfo_nl_NL = new CountryInfoSimple("Niederlande", "NL", 528, "31", 4, "0123456789".ToCharArray(), "nl-NL",
                new CountryInfoSimple.IsMatchCheckerStringStartsWith_HashSet(new[]
                {
                    "06"
                }));
            
            // The order here is the priority order for GetCountryInfoFromTelephonePrefix.
            _allCountries = new[]
            {
                _countryInfo_de_DE, _countryInfo_de_CH, _countryInfo_de_AT, _countryInfo_de_LU, _countryInfo_de_LI, _countryInfo_nl_NL
            };
            _countryCodeCountryInfoMap = new Dictionary<string, ICountryInfo>(_allCountries.Length);
            _countryNameCountryInfoMap = new Dictionary<string, ICountryInfo>(_allCountries.Length, StringComparer.OrdinalIgnoreCase);
            foreach (var c in _allCountries)
            {
                _countryCodeCountryInfoMap[c.CountryCode] = c;
                _countryNameCountryInfoMap[c.CountryNameGerman] = c;
            }

            // The fallback table also contains the six detailed countries; they are never returned
            // from it by code or prefix, because the detailed maps and array are searched first.
            _allFallBack = LoadOtherCountries();

            // Duplicate codes overwrite earlier ones: both PS rows parse, so the code map keeps
            // the later row, Westjordanland, while each name stays reachable.
            _countryCodeCountryInfoMapFallBack = new Dictionary<string, ICountryInfo>(_allCountries.Length);
            _countryNameCountryInfoMapFallBack = new Dictionary<string, ICountryInfo>(_allCountries.Length, StringComparer.OrdinalIgnoreCase);
            foreach (var c in _allFallBack)
            {
                _countryCodeCountryInfoMapFallBack[c.CountryCode] = c;
                _countryNameCountryInfoMapFallBack[c.CountryNameGerman] = c;
            }
        }

        /// <summary>
        /// Builds a new array on each call; only the detailed countries are included, not the
        /// fallback ones.
        /// </summary>
        public static string[] All_CountryCodes => _allCountries.SelectArray(x => x.CountryCode);

        public static  ICountryInfo CountryInfo_de_DE => _countryInfo_de_DE;
        public static  ICountryInfo CountryInfo_de_CH => _countryInfo_de_CH;

        public static  ICountryInfo CountryInfo_de_AT => _countryInfo_de_AT;

        public static  ICountryInfo CountryInfo_de_LU => _countryInfo_de_LU;

        public static ICountryInfo CountryInfo_de_LI => _countryInfo_de_LI;

        public static  ICountryInfo CountryInfo_nl_NL => _countryInfo_nl_NL;

        public static ICountryInfo GetCountryInfoFromCode(string code)
        {
            return GetCountryInfoFromCode(code, false);
        }

        /// <summary>
        /// Example: "0041..." and "+41..." both strip to "41..." and resolve to Schweiz; "030..."
        /// has no international prefix and takes the fallback path. A prefix that matches no
        /// country returns null instead of falling back. A null vorwahl throws.
        /// </summary>
        public static ICountryInfo GetCountryInfoFromTelephoneNumberWithFallBack(string vorwahl, string countryCodeFallBack)
        {
            string testPrefix = "";
            if (vorwahl.StartsWith("00", StringComparison.OrdinalIgnoreCase))
            {
                testPrefix = vorwahl.Substring(2);
            }
            else if (vorwahl.StartsWith("+", StringComparison.OrdinalIgnoreCase))
            {
                testPrefix = vorwahl.Substring(1);
            }
            else
            {
                // A national number carries no country, so the fallback code wins; without one the
                // current country is used, which is null until SetCoutryInfo has been called.
                return countryCodeFallBack != null ? GetCountryInfoFromCode(countryCodeFallBack) : CurrentCountryInfo;
            }

            // Covers input that is exactly "00" or "+".
            if (testPrefix == "")
            {
                return countryCodeFallBack != null ? GetCountryInfoFromCode(countryCodeFallBack) : CurrentCountryInfo;
            }

            var c = GetCountryInfoFromTelephonePrefix(testPrefix);
            return c;
        }

        /// <summary>
        /// Resolution order: detailed code, fallback code, detailed German name, fallback German
        /// name. Example: "schweiz" becomes "SCHWEIZ", misses both code maps, and matches "Schweiz"
        /// through the case-insensitive name map. A null code throws on the upper-casing call.
        /// </summary>
        public static ICountryInfo GetCountryInfoFromCode(string code, bool throwExcpetion)
        {
            // Upper-casing makes code lookup case-insensitive despite the ordinal code maps. It
            // does not affect name lookup, because those maps ignore case.
            code = code.ToUpperInvariant();
            // Accepts "D" as an alias for Germany.
            if (code == "D") code = "DE";

            if (!_countryCodeCountryInfoMap.TryGetValue(code, out var ci))
            {
                if (!_countryCodeCountryInfoMapFallBack.TryGetValue(code, out ci))
                {
                    ci = null;
                }
            }

            // TryGetValue already leaves ci null on a miss; the explicit assignments only restate
            // that.
            if (ci == null && !_countryNameCountryInfoMap.TryGetValue(code, out ci))
            {
                if (!_countryNameCountryInfoMapFallBack.TryGetValue(code, out ci))
                {
                    ci = null;
                }
            }

            // The message shows the upper-cased key, not the caller's original spelling.
            if (ci == null && throwExcpetion)
            {
                throw new KeyNotFoundException("Unknown country code " + code);
            }

            return ci;
        }

        /// <summary>
        /// Null until the first SetCoutryInfo call; use CurrentCountryInfo_FallBack where a
        /// non-null value is required.
        /// </summary>
        public static ICountryInfo CurrentCountryInfo { get; private set; }

        public static ICountryInfo CurrentCountryInfo_FallBack => CurrentCountryInfo ?? FallBack;

        /// <summary>
        /// Builds the culture from the entry's name; every fallback entry yields de-DE.
        /// </summary>
        public static CultureInfo CurrentCountryInfo_FallBack_ForCultureInfo =>
            CultureInfo.GetCultureInfo(CurrentCountryInfo_FallBack.CultureInfoName);

        public static ICountryInfo FallBack => CountryInfo_de_DE;

        /// <summary>
        /// The new value is stored before any handler runs, so handlers that read
        /// CurrentCountryInfo already see it. Because the comparison is by reference, setting the
        /// same instance again notifies nobody.
        /// </summary>
        public static void SetCoutryInfo(ICountryInfo ci)
        {
            ICountryInfo oldCi = CurrentCountryInfo;
            if (oldCi != ci)
            {
                CurrentCountryInfo = ci;

                if (CountryInfoChanged is object)
                {
                    // Works on a snapshot of the invocation list, so subscribing or unsubscribing
                    // inside a handler does not change who is called in this notification.
                    var tmpCall = new List<Tuple<Delegate, CountryInfoChangedEventArgs>>();
                    foreach (var dg in CountryInfoChanged.GetInvocationList())
                    {
                        tmpCall.Add(Tuple.Create(dg, new CountryInfoChangedEventArgs(oldCi, ci, false, 0)));
                    }

                    int cnt = 0;
                    // Caps the number of rounds at handler count plus two. Example: with two
                    // handlers, one that always sets CallMeLaterAgain runs four times, with
                    // CallCountBefore 0 to 3.
                    int maxCnt = tmpCall.Count + 2;
                    // loop until empty
                    while (tmpCall.Count > 0 && cnt < maxCnt)
                    {
                        // Swapping in a fresh list lets requeued handlers go to the next round, so
                        // the list being enumerated is never modified.
                        var l = tmpCall;
                        tmpCall = new List<Tuple<Delegate, CountryInfoChangedEventArgs>>(l.Count);
                        foreach (var t in l)
                        {
                            // Handlers receive a null sender. An exception stops the remaining
                            // handlers, and DynamicInvoke wraps it in a TargetInvocationException.
                            t.Item1.DynamicInvoke(null, t.Item2);
                            // Each retry gets a new args object with CallMeLaterAgain reset and
                            // the call count raised by one, so a handler must set the flag again
                            // to be called in a further round.
                            if (t.Item2.CallMeLaterAgain) tmpCall.Add(Tuple.Create(t.Item1,
                                new CountryInfoChangedEventArgs(t.Item2.OldCountryInfo, t.Item2.NewCountryInfo, false,
                                    t.Item2.CallCountBefore + 1)));
                        }

                        cnt++;
                    }
                }
            }
        }

        public class CountryInfoChangedEventArgs
        {
            public ICountryInfo OldCountryInfo { get; }
            public ICountryInfo NewCountryInfo { get; }

            /// <summary>
            /// A handler sets this to be called again after the other handlers in the current
            /// round.
            /// </summary>
            public bool CallMeLaterAgain { get; set; }
            public int CallCountBefore { get; }

            public CountryInfoChangedEventArgs(ICountryInfo oldCountryInfo, ICountryInfo newCountryInfo, bool callMeLaterAgain, int callCountBefore)
            {
                OldCountryInfo = oldCountryInfo;
                NewCountryInfo = newCountryInfo;
                CallMeLaterAgain = callMeLaterAgain;
                CallCountBefore = callCountBefore;
            }
        }

        public static event EventHandler<CountryInfoChangedEventArgs> CountryInfoChanged;

        /// <summary>
        /// Only checks the shape of the code, two ASCII letters per StringHelper.IsAsciiLetter, not
        /// that it is known; a null argument throws.
        /// </summary>
        public static bool IsAlpha2(string countryCode) => countryCode.Length == 2 && countryCode.All(StringHelper.IsAsciiLetter);

        private static List<ICountryInfo> LoadOtherCountries()
        {
            string csvData = @"Afghanistan	AF	AFG	4	93
Ägypten	EG	EGY	818	20
Albanien	AL	ALB	8	355
Algerien	DZ	DZA	12	213
Amerikanische Jungferninseln	VI	VIR	850	1340
Amerikanisch-Samoa	AS	ASM	16	1684
Andorra	AD	AND	20	376
Angola	AO	AGO	24	244
Anguilla	AI	AIA	660	1809
Antigua und Barbuda	AG	ATG	28	1809
Äquatorialguinea	GQ	GNQ	226	240
Argentinien	AR	ARG	32	54
Armenien	AM	ARM	51	374
Aruba	AW	ABW	533	297
Aserbaidschan	AZ	AZE	31	247
Äthiopien	ET	ETH	231	251
Australien	AU	AUS	36	61
Bahamas	BS	BHS	44	1809
Bahrain	BH	BHR	48	973
Bangladesch	BD	BGD	50	880
Barbados	BB	BRB	52	1809
Weißrussland	BY	BLR	112	375
Belgien	BE	BEL	56	32
Belize	BZ	BLZ	84	501
Benin	BJ	BEN	204	229
Bermuda	BM	BMU	60	1809
Bhutan	BT	BTN	64	975
Bolivien	BO	BOL	68	591
Bonaire	BQ	BES		599
Bosnien und Herzegowina	BA	BIH	70	387
Botsuana	BW	BWA	72	267
Brasilien	BR	BRA	76	55
Britische Jungferninseln	VG	VGB	92	1809
Brunei Darussalam	BN	BRN	96	673
Bulgarien	BG	BGR	100	359
Burkina Faso	BF	BFA	854	226
Burundi	BI	BDI	108	257
Cabo Verde	CV	CPV	132	238
Chile	CL	CHL	152	56
China	CN	CHN	156	86
Cookinseln	CK	COK	184	682
Costa Rica	CR	CRI	188	506
Côte d'Ivoire	CI	CIV	384	225
Curaçao	CW	CUW		599
Dänemark	DK	DNK	208	45
Deutschland	DE	DEU	276	49
Dominica	DM	DMA	212	1809
Dominikanische Republik	DO	DOM	214	1809
Dschibuti	DJ	DJI	262	253
Ecuador	EC	ECU	218	593
El Salvador	SV	SLV	222	503
Eritrea	ER	ERI	232	291
Estland	EE	EST	233	372
Eswatini	SZ	SWZ	748	268
Falklandinseln	FK	FLK	238	500
Färöer	FO	FRO	234	298
Fidschi	FJ	FJI	242	679
Finnland	FI	FIN	246	358
Frankreich	FR	FRA	250	33
Französisch-Guayana	GF	GUF	254	594
Französisch-Polynesien	PF	PYF	258	689
Gabun	GA	GAB	266	241
Gambia	GM	GMB	270	220
Gazastreifen	PS	PSE	275	0
Georgien	GE	GEO	268	995
Ghana	GH	GHA	288	233
Gibraltar	GI	GIB	292	350
Grenada	GD	GRD	308	1809
Griechenland	GR	GRC	300	30
Grönland	GL	GRL	304	299
Großbritannien	GB	GBR	826	44
Guadeloupe	GP	GLP	312	590
Guam	GU	GUM	316	1671
Guatemala	GT	GTM	320	502
Guernsey	GG	GGY	831	44
Guinea	GN	GIN	324	224
Guinea-Bissau	GW	GNB	624	245
Guyana	GY	GUY	328	592
Haiti	HT	HTI	332	509
Honduras	HN	HND	340	504
Hongkong	HK	HKG	344	852
Indien	IN	IND	356	91
Indonesien	ID	IDN	360	62
Insel Man	IM	IMN	833	44
Irak	IQ	IRQ	368	964
Iran	IR	IRN	364	98
Irland	IE	IRL	372	353
Island	IS	ISL	352	354
Israel	IL	ISR	376	972
Italien	IT	ITA	380	39
Jamaika	JM	JAM	388	1876
Japan	JP	JPN	392	81
Jemen	YE	YEM	887	967
Jersey	JE	JEY	832	44
Jordanien	JO	JOR	400	962
Kaimaninseln	KY	CYM	136	1809
Kambodscha	KH	KHM	116	855
Kamerun	CM	CMR	120	237
Kanada	CA	CAN	124	1
Kasachstan	KZ	KAZ	398	7
Katar	QA	QAT	634	974
Kenia	KE	KEN	404	254
Kirgisistan	KG	KGZ	417	996
Kiribati	KI	KIR	296	686
Kokosinseln (Keelinginseln)	CC	CCK	166	61
Kolumbien	CO	COL	170	57
Komoren	KM	COM	174	269
Kongo	CG	COG	178	242
Kongo, Demokratische Republik	CD	COD	180	243
Korea, Demokratische Volksrepublik	KP	PRK	408	850
Korea, Republik	KR	KOR	410	82
Kroatien	HR	HRV	191	385
Kuba	CU	CUB	192	53
Kuwait	KW	KWT	414	965
Laos	LA	LAO	418	856
Lesotho	LS	LSO	426	266
Lettland	LV	LVA	428	371
Libanon	LB	LBN	422	961
Liberia	LR	LBR	430	231
Libyen	LY	LBY	434	218
Liechtenstein	LI	LIE	438	423
Litauen	LT	LTU	440	370
Luxemburg	LU	LUX	442	352
Macau	MO	MAC	446	853
Madagaskar	MG	MDG	450	261
Malawi	MW	MWI	454	265
Malaysia	MY	MYS	458	60
Malediven	MV	MDV	462	960
Mali	ML	MLI	466	223
Malta	MT	MLT	470	356
Marokko	MA	MAR	504	212
Marshallinseln	MH	MHL	584	692
Martinique	MQ	MTQ	474	596
Mauretanien	MR	MRT	478	222
Mauritius	MU	MUS	480	230
Mayotte	YT	MYT	175	269
Mexiko	MX	MEX	484	52
Mikronesien	FM	FSM	583	691
Moldau	MD	MDA	498	373
Monaco	MC	MCO	492	377
Mongolei	MN	MNG	496	976
Montenegro	ME	MNE	499	382
Montserrat	MS	MSR	500	1809
Mosambik	MZ	MOZ	508	258
Myanmar	MM	MMR	104	95
Namibia	NA	NAM	516	264
Nauru	NR	NRU	520	674
Nepal	NP	NPL	524	977
Neukaledonien	NC	NCL	540	687
Neuseeland	NZ	NZL	554	64
Nicaragua	NI	NIC	558	505
Niederlande	NL	NLD	528	31
Niger	NE	NER	562	227
Nigeria	NG	NGA	566	234
Niue	NU	NIU	570	683
Nördliche Marianen	MP	MNP	580	1670
Nordmazedonien	MK	MKD	807	389
Norfolkinsel	NF	NFK	574	6723
Norwegen	NO	NOR	578	47
Oman	OM	OMN	512	968
Österreich	AT	AUT	40	43
Pakistan	PK	PAK	586	92
Palau	PW	PLW	585	680
Panama	PA	PAN	591	507
Papua-Neuguinea	PG	PNG	598	675
Paraguay	PY	PRY	600	595
Peru	PE	PER	604	51
Philippinen	PH	PHL	608	63
Pitcairninseln	PN	PCN	612	649
Polen	PL	POL	616	48
Portugal	PT	PRT	620	351
Puerto Rico	PR	PRI	630	1787
Réunion	RE	REU	638	262
Ruanda	RW	RWA	646	250
Rumänien	RO	ROU	642	40
Russische Föderation	RU	RUS	643	7
Saba	BQ	BES		599
Saint-Martin	MF	MAF	663	590
Salomonen	SB	SLB	90	677
Sambia	ZM	ZMB	894	260
Samoa	WS	WSM	882	685
San Marino	SM	SMR	674	378
São Tomé und Príncipe	ST	STP	678	239
Saudi-Arabien	SA	SAU	682	966
Schweden	SE	SWE	752	46
Schweiz	CH	CHE	756	41
Senegal	SN	SEN	686	221
Serbien	RS	SRB	688	381
Seychellen	SC	SYC	690	248
Sierra Leone	SL	SLE	694	232
Simbabwe	ZW	ZWE	716	263
Singapur	SG	SGP	702	65
Sint Eustatius	BQ	BES		599
Sint Maarten	SX	SXM	534	1721
Slowakei	SK	SVK	703	42
Slowenien	SI	SVN	705	386
Somalia	SO	SOM	706	252
Spanien	ES	ESP	724	34
Spitzbergen	SJ	SJM	744	47
Sri Lanka	LK	LKA	144	94
St. Barthélemy	BL	BLM	652	590
St. Kitts und Nevis	KN	KNA	659	1869
St. Lucia	LC	LCA	662	1809
St. Pierre und Miquelon	PM	SPM	666	508
St. Vincent und die Grenadinen	VC	VCT	670	1784
Südafrika	ZA	ZAF	710	27
Sudan	SD	SDN	729	249
Südgeorgien und die Südlichen Sandwichinseln	GS	SGS	239	0
Südsudan	SS	SSD	728	211
Suriname	SR	SUR	740	579
Syrien	SY	SYR	760	963
Tadschikistan	TJ	TJK	762	992
Taiwan	TW	TWN	158	886
Tansania	TZ	TZA	834	255
Thailand	TH	THA	764	66
Timor-Leste	TL	TLS	626	670
Togo	TG	TGO	768	228
Tokelau	TK	TKL	772	690
Tonga	TO	TON	776	676
Trinidad und Tobago	TT	TTO	780	1809
Tschad	TD	TCD	148	235
Tschechische Republik	CZ	CZE	203	42
Tunesien	TN	TUN	788	216
Türkei	TR	TUR	792	90
Turkmenistan	TM	TKM	795	993
Turks- und Caicosinseln	TC	TCA	796	1809
Tuvalu	TV	TUV	798	688
Uganda	UG	UGA	800	256
Ukraine	UA	UKR	804	380
Ungarn	HU	HUN	348	36
Uruguay	UY	URY	858	598
Usbekistan	UZ	UZB	860	998
Vanuatu	VU	VUT	548	678
Vatikanstadt	VA	VAT	336	396
Venezuela	VE	VEN	862	58
Vereinigte Arabische Emirate	AE	ARE	784	971
Vereinigte Staaten	US	USA	840	1
Vietnam	VN	VNM	704	84
Wallis und Futuna	WF	WLF	876	681
Weihnachtsinsel	CX	CXR	162	61
Westjordanland	PS	PSE	275	0
Westsahara	EH	ESH	732	0
Zentralafrikanische Republik	CF	CAF	140	236
Zypern	CY	CYP	196	357";

            // Columns are German name, alpha-2 code, a three-letter code (read but unused),
            // numeric code and dialing code. Trimming each row also removes a carriage return left
            // by CRLF line endings in the literal.
            var parts = csvData.Split('\n');
            var ret = new List<ICountryInfo>(parts.Length);
            foreach (var p in parts)
            {
                if(string.IsNullOrWhiteSpace(p))continue;
                var pp = p.Trim().Split('\t');
                string country_de = pp[0];
                string country_code = pp[1];
                string country_3code = pp[2];
                string numeric_country_code = pp[3];
                string tel_prefix = pp[4];
                // Rows with an empty numeric column, such as Bonaire or Curaçao, fail to parse and
                // are left out, so their codes resolve to nothing.
                if (int.TryParse(numeric_country_code, out var tmpCountrycode))
                {
                    // Every fallback entry gets the culture "de-DE" whatever the country.
                    ret.Add(new CountryInfoSimpleFallback(country_de, country_code, tmpCountrycode, tel_prefix, "de-DE"));
                }
            }

            return ret;
        }
    }
}
