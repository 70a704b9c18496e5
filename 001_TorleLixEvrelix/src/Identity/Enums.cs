namespace TorleLix.Evrelix.Identity
{
	/// <summary>
	/// Lists the hash schemes of Utility.ComputeHash.
	/// </summary>
	public enum HashScheme : int
	{
		/// <summary>
		/// SHA-256.
		/// </summary>
		Sha256,
	}

	/// <summary>
	/// Lists the MARC relator codes; each value matches the MarcTerm of the same role.
	/// </summary>
	public enum MarcCode : byte
	{
		/// <summary>Unknown.</summary>
		unk = 0,
		/// <summary>Art copyist</summary>
		acp = 1,
		/// <summary>Actor</summary>
		act = 2,
		/// <summary>Adapter</summary>
		adp = 3,
		/// <summary>Author of afterword, colophon, etc.</summary>
		aft = 4,
		/// <summary>Analyst</summary>
		anl = 5,
		/// <summary>Animator</summary>
		anm = 6,
		/// <summary>Annotator</summary>
		ann = 7,
		/// <summary>Bibliographic antecedent</summary>
		ant = 8,
		/// <summary>Applicant</summary>
		app = 9,
		/// <summary>Author in quotations or text abstracts</summary>
		aqt = 10,
		/// <summary>Architect</summary>
		arc = 11,
		/// <summary>Artistic director</summary>
		ard = 12,
		/// <summary>Arranger</summary>
		arr = 13,
		/// <summary>Artist</summary>
		art = 14,
		/// <summary>Assignee</summary>
		asg = 15,
		/// <summary>Associated name</summary>
		asn = 16,
		/// <summary>Attributed name</summary>
		att = 17,
		/// <summary>Auctioneer</summary>
		auc = 18,
		/// <summary>Author of dialog</summary>
		aud = 19,
		/// <summary>Author of introduction, etc.</summary>
		aui = 20,
		/// <summary>Screenwriter</summary>
		aus = 21,
		/// <summary>Author</summary>
		aut = 22,
		/// <summary>Binding designer</summary>
		bdd = 23,
		/// <summary>Bookjacket designer</summary>
		bjd = 24,
		/// <summary>Book designer</summary>
		bkd = 25,
		/// <summary>Book producer</summary>
		bkp = 26,
		/// <summary>Binder</summary>
		bnd = 27,
		/// <summary>Bookplate designer</summary>
		bpd = 28,
		/// <summary>Bookseller</summary>
		bsl = 29,
		/// <summary>Conceptor</summary>
		ccp = 30,
		/// <summary>Choreographer</summary>
		chr = 31,
		/// <summary>Collaborator</summary>
		clb = 32,
		/// <summary>Client</summary>
		cli = 33,
		/// <summary>Calligrapher</summary>
		cll = 34,
		/// <summary>Collotyper</summary>
		clt = 35,
		/// <summary>Commentator</summary>
		cmm = 36,
		/// <summary>Composer</summary>
		cmp = 37,
		/// <summary>Compositor</summary>
		cmt = 38,
		/// <summary>Conductor</summary>
		cnd = 39,
		/// <summary>Censor</summary>
		cns = 40,
		/// <summary>Contestant-appellee</summary>
		coe = 41,
		/// <summary>Collector</summary>
		col = 42,
		/// <summary>Compiler</summary>
		com = 43,
		/// <summary>Contestant</summary>
		cos = 44,
		/// <summary>Contestant-appellant</summary>
		cot = 45,
		/// <summary>Cover designer</summary>
		cov = 46,
		/// <summary>Copyright claimant</summary>
		cpc = 47,
		/// <summary>Complainant-appellee</summary>
		cpe = 48,
		/// <summary>Copyright holder</summary>
		cph = 49,
		/// <summary>Complainant</summary>
		cpl = 50,
		/// <summary>Complainant-appellant</summary>
		cpt = 51,
		/// <summary>Creator</summary>
		cre = 52,
		/// <summary>Correspondent</summary>
		crp = 53,
		/// <summary>Corrector</summary>
		crr = 54,
		/// <summary>Consultant</summary>
		csl = 55,
		/// <summary>Consultant to a project</summary>
		csp = 56,
		/// <summary>Costume designer</summary>
		cst = 57,
		/// <summary>Contributor</summary>
		ctb = 58,
		/// <summary>Contestee-appellee</summary>
		cte = 59,
		/// <summary>Cartographer</summary>
		ctg = 60,
		/// <summary>Contractor</summary>
		ctr = 61,
		/// <summary>Contestee</summary>
		cts = 62,
		/// <summary>Contestee-appellant</summary>
		ctt = 63,
		/// <summary>Curator</summary>
		cur = 64,
		/// <summary>Commentator for written text</summary>
		cwt = 65,
		/// <summary>Defendant</summary>
		dfd = 66,
		/// <summary>Defendant-appellee</summary>
		dfe = 67,
		/// <summary>Defendant-appellant</summary>
		dft = 68,
		/// <summary>Degree grantor</summary>
		dgg = 69,
		/// <summary>Dissertant</summary>
		dis = 70,
		/// <summary>Delineator</summary>
		dln = 71,
		/// <summary>Dancer</summary>
		dnc = 72,
		/// <summary>Donor</summary>
		dnr = 73,
		/// <summary>Depicted</summary>
		dpc = 74,
		/// <summary>Depositor</summary>
		dpt = 75,
		/// <summary>Draftsman</summary>
		drm = 76,
		/// <summary>Director</summary>
		drt = 77,
		/// <summary>Designer</summary>
		dsr = 78,
		/// <summary>Distributor</summary>
		dst = 79,
		/// <summary>Data contributor</summary>
		dtc = 80,
		/// <summary>Dedicatee</summary>
		dte = 81,
		/// <summary>Data manager</summary>
		dtm = 82,
		/// <summary>Dedicator</summary>
		dto = 83,
		/// <summary>Dubious author</summary>
		dub = 84,
		/// <summary>Editor</summary>
		edt = 85,
		/// <summary>Engraver</summary>
		egr = 86,
		/// <summary>Electrician</summary>
		elg = 87,
		/// <summary>Electrotyper</summary>
		elt = 88,
		/// <summary>Engineer</summary>
		eng = 89,
		/// <summary>Etcher</summary>
		etr = 90,
		/// <summary>Expert</summary>
		exp = 91,
		/// <summary>Facsimilist</summary>
		fac = 92,
		/// <summary>Field director</summary>
		fld = 93,
		/// <summary>Film editor</summary>
		flm = 94,
		/// <summary>Former owner</summary>
		fmo = 95,
		/// <summary>Funder</summary>
		fnd = 96,
		/// <summary>First party</summary>
		fpy = 97,
		/// <summary>Forger</summary>
		frg = 98,
		/// <summary>Geographic information specialist</summary>
		gis = 99,
		/// <summary>Honoree</summary>
		hnr = 100,
		/// <summary>Host</summary>
		hst = 101,
		/// <summary>Illustrator</summary>
		ill = 102,
		/// <summary>Illuminator</summary>
		ilu = 103,
		/// <summary>Inscriber</summary>
		ins = 104,
		/// <summary>Inventor</summary>
		inv = 105,
		/// <summary>Instrumentalist</summary>
		itr = 106,
		/// <summary>Interviewee</summary>
		ive = 107,
		/// <summary>Interviewer</summary>
		ivr = 108,
		/// <summary>Laboratory</summary>
		lbr = 109,
		/// <summary>Librettist</summary>
		lbt = 110,
		/// <summary>Laboratory director</summary>
		ldr = 111,
		/// <summary>Lead</summary>
		led = 112,
		/// <summary>Libelee-appellee</summary>
		lee = 113,
		/// <summary>Libelee</summary>
		lel = 114,
		/// <summary>Lender</summary>
		len = 115,
		/// <summary>Libelee-appellant</summary>
		let = 116,
		/// <summary>Lighting designer</summary>
		lgd = 117,
		/// <summary>Libelant-appellee</summary>
		lie = 118,
		/// <summary>Libelant</summary>
		lil = 119,
		/// <summary>Libelant-appellant</summary>
		lit = 120,
		/// <summary>Landscape architect</summary>
		lsa = 121,
		/// <summary>Licensee</summary>
		lse = 122,
		/// <summary>Licensor</summary>
		lso = 123,
		/// <summary>Lithographer</summary>
		ltg = 124,
		/// <summary>Lyricist</summary>
		lyr = 125,
		/// <summary>Music copyist</summary>
		mcp = 126,
		/// <summary>Metadata contact</summary>
		mdc = 127,
		/// <summary>Manufacturer</summary>
		mfr = 128,
		/// <summary>Moderator</summary>
		mod = 129,
		/// <summary>Monitor</summary>
		mon = 130,
		/// <summary>Markup editor</summary>
		mrk = 131,
		/// <summary>Musical director</summary>
		msd = 132,
		/// <summary>Metal-engraver</summary>
		mte = 133,
		/// <summary>Musician</summary>
		mus = 134,
		/// <summary>Narrator</summary>
		nrt = 135,
		/// <summary>Opponent</summary>
		opn = 136,
		/// <summary>Originator</summary>
		org = 137,
		/// <summary>Organizer of meeting</summary>
		orm = 138,
		/// <summary>Other</summary>
		oth = 139,
		/// <summary>Owner</summary>
		own = 140,
		/// <summary>Patron</summary>
		pat = 141,
		/// <summary>Publishing director</summary>
		pbd = 142,
		/// <summary>Publisher</summary>
		pbl = 143,
		/// <summary>Project director</summary>
		pdr = 144,
		/// <summary>Proofreader</summary>
		pfr = 145,
		/// <summary>Photographer</summary>
		pht = 146,
		/// <summary>Platemaker</summary>
		plt = 147,
		/// <summary>Permitting agency</summary>
		pma = 148,
		/// <summary>Production manager</summary>
		pmn = 149,
		/// <summary>Printer of plates</summary>
		pop = 150,
		/// <summary>Papermaker</summary>
		ppm = 151,
		/// <summary>Puppeteer</summary>
		ppt = 152,
		/// <summary>Process contact</summary>
		prc = 153,
		/// <summary>Production personnel</summary>
		prd = 154,
		/// <summary>Performer</summary>
		prf = 155,
		/// <summary>Programmer</summary>
		prg = 156,
		/// <summary>Printmaker</summary>
		prm = 157,
		/// <summary>Producer</summary>
		pro = 158,
		/// <summary>Printer</summary>
		prt = 159,
		/// <summary>Patent applicant</summary>
		pta = 160,
		/// <summary>Plaintiff-appellee</summary>
		pte = 161,
		/// <summary>Plaintiff</summary>
		ptf = 162,
		/// <summary>Patent holder</summary>
		pth = 163,
		/// <summary>Plaintiff-appellant</summary>
		ptt = 164,
		/// <summary>Rubricator</summary>
		rbr = 165,
		/// <summary>Recording engineer</summary>
		rce = 166,
		/// <summary>Recipient</summary>
		rcp = 167,
		/// <summary>Redactor</summary>
		red = 168,
		/// <summary>Renderer</summary>
		ren = 169,
		/// <summary>Researcher</summary>
		res = 170,
		/// <summary>Reviewer</summary>
		rev = 171,
		/// <summary>Repository</summary>
		rps = 172,
		/// <summary>Reporter</summary>
		rpt = 173,
		/// <summary>Responsible party</summary>
		rpy = 174,
		/// <summary>Respondent-appellee</summary>
		rse = 175,
		/// <summary>Restager</summary>
		rsg = 176,
		/// <summary>Respondent</summary>
		rsp = 177,
		/// <summary>Respondent-appellant</summary>
		rst = 178,
		/// <summary>Research team head</summary>
		rth = 179,
		/// <summary>Research team member</summary>
		rtm = 180,
		/// <summary>Scientific advisor</summary>
		sad = 181,
		/// <summary>Scenarist</summary>
		sce = 182,
		/// <summary>Sculptor</summary>
		scl = 183,
		/// <summary>Scribe</summary>
		scr = 184,
		/// <summary>Sound designer</summary>
		sds = 185,
		/// <summary>Secretary</summary>
		sec = 186,
		/// <summary>Signer</summary>
		sgn = 187,
		/// <summary>Supporting host</summary>
		sht = 188,
		/// <summary>Singer</summary>
		sng = 189,
		/// <summary>Speaker</summary>
		spk = 190,
		/// <summary>Sponsor</summary>
		spn = 191,
		/// <summary>Second party</summary>
		spy = 192,
		/// <summary>Surveyor</summary>
		srv = 193,
		/// <summary>Set designer</summary>
		std = 194,
		/// <summary>Storyteller</summary>
		stl = 195,
		/// <summary>Stage manager</summary>
		stm = 196,
		/// <summary>Standards body</summary>
		stn = 197,
		/// <summary>Stereotyper</summary>
		str = 198,
		/// <summary>Technical director</summary>
		tcd = 199,
		/// <summary>Teacher</summary>
		tch = 200,
		/// <summary>Thesis advisor</summary>
		ths = 201,
		/// <summary>Transcriber</summary>
		trc = 202,
		/// <summary>Translator</summary>
		trl = 203,
		/// <summary>Type designer</summary>
		tyd = 204,
		/// <summary>Typographer</summary>
		tyg = 205,
		/// <summary>Videographer</summary>
		vdg = 206,
		/// <summary>Vocalist</summary>
		voc = 207,
		/// <summary>Writer of accompanying material</summary>
		wam = 208,
		/// <summary>Woodcutter</summary>
		wdc = 209,
		/// <summary>Wood-engraver</summary>
		wde = 210,
		/// <summary>Witness</summary>
		wit = 211,
	}

	/// <summary>
	/// Lists the MARC relator terms; each value matches the MarcCode of the same role.
	/// </summary>
	public enum MarcTerm : byte
	{
		/// <summary>unk</summary>
		Unknown = 0,
		/// <summary>acp</summary>
		ArtCopyist = 1,
		/// <summary>act</summary>
		Actor = 2,
		/// <summary>adp</summary>
		Adapter = 3,
		/// <summary>aft</summary>
		AuthorOfAfterwordColophonEtc = 4,
		/// <summary>anl</summary>
		Analyst = 5,
		/// <summary>anm</summary>
		Animator = 6,
		/// <summary>ann</summary>
		Annotator = 7,
		/// <summary>ant</summary>
		BibliographicAntecedent = 8,
		/// <summary>app</summary>
		Applicant = 9,
		/// <summary>aqt</summary>
		AuthorInQuotationsOrTextAbstracts = 10,
		/// <summary>arc</summary>
		Architect = 11,
		/// <summary>ard</summary>
		ArtisticDirector = 12,
		/// <summary>arr</summary>
		Arranger = 13,
		/// <summary>art</summary>
		Artist = 14,
		/// <summary>asg</summary>
		Assignee = 15,
		/// <summary>asn</summary>
		AssociatedName = 16,
		/// <summary>att</summary>
		AttributedName = 17,
		/// <summary>auc</summary>
		Auctioneer = 18,
		/// <summary>aud</summary>
		AuthorOfDialog = 19,
		/// <summary>aui</summary>
		AuthorOfIntroductionEtc = 20,
		/// <summary>aus</summary>
		Screenwriter = 21,
		/// <summary>aut</summary>
		Author = 22,
		/// <summary>bdd</summary>
		BindingDesigner = 23,
		/// <summary>bjd</summary>
		BookjacketDesigner = 24,
		/// <summary>bkd</summary>
		BookDesigner = 25,
		/// <summary>bkp</summary>
		BookProducer = 26,
		/// <summary>bnd</summary>
		Binder = 27,
		/// <summary>bpd</summary>
		BookplateDesigner = 28,
		/// <summary>bsl</summary>
		Bookseller = 29,
		/// <summary>ccp</summary>
		Conceptor = 30,
		/// <summary>chr</summary>
		Choreographer = 31,
		/// <summary>clb</summary>
		Collaborator = 32,
		/// <summary>cli</summary>
		Client = 33,
		/// <summary>cll</summary>
		Calligrapher = 34,
		/// <summary>clt</summary>
		Collotyper = 35,
		/// <summary>cmm</summary>
		Commentator = 36,
		/// <summary>cmp</summary>
		Composer = 37,
		/// <summary>cmt</summary>
		Compositor = 38,
		/// <summary>cnd</summary>
		Conductor = 39,
		/// <summary>cns</summary>
		Censor = 40,
		/// <summary>coe</summary>
		ContestantAppellee = 41,
		/// <summary>col</summary>
		Collector = 42,
		/// <summary>com</summary>
		Compiler = 43,
		/// <summary>cos</summary>
		Contestant = 44,
		/// <summary>cot</summary>
		ContestantAppellant = 45,
		/// <summary>cov</summary>
		CoverDesigner = 46,
		/// <summary>cpc</summary>
		CopyrightClaimant = 47,
		/// <summary>cpe</summary>
		ComplainantAppellee = 48,
		/// <summary>cph</summary>
		CopyrightHolder = 49,
		/// <summary>cpl</summary>
		Complainant = 50,
		/// <summary>cpt</summary>
		ComplainantAppellant = 51,
		/// <summary>cre</summary>
		Creator = 52,
		/// <summary>crp</summary>
		Correspondent = 53,
		/// <summary>crr</summary>
		Corrector = 54,
		/// <summary>csl</summary>
		Consultant = 55,
		/// <summary>csp</summary>
		ConsultantToAProject = 56,
		/// <summary>cst</summary>
		CostumeDesigner = 57,
		/// <summary>ctb</summary>
		Contributor = 58,
		/// <summary>cte</summary>
		ContesteeAppellee = 59,
		/// <summary>ctg</summary>
		Cartographer = 60,
		/// <summary>ctr</summary>
		Contractor = 61,
		/// <summary>cts</summary>
		Contestee = 62,
		/// <summary>ctt</summary>
		ContesteeAppellant = 63,
		/// <summary>cur</summary>
		Curator = 64,
		/// <summary>cwt</summary>
		CommentatorForWrittenText = 65,
		/// <summary>dfd</summary>
		Defendant = 66,
		/// <summary>dfe</summary>
		DefendantAppellee = 67,
		/// <summary>dft</summary>
		DefendantAppellant = 68,
		/// <summary>dgg</summary>
		DegreeGrantor = 69,
		/// <summary>dis</summary>
		Dissertant = 70,
		/// <summary>dln</summary>
		Delineator = 71,
		/// <summary>dnc</summary>
		Dancer = 72,
		/// <summary>dnr</summary>
		Donor = 73,
		/// <summary>dpc</summary>
		Depicted = 74,
		/// <summary>dpt</summary>
		Depositor = 75,
		/// <summary>drm</summary>
		Draftsman = 76,
		/// <summary>drt</summary>
		Director = 77,
		/// <summary>dsr</summary>
		Designer = 78,
		/// <summary>dst</summary>
		Distributor = 79,
		/// <summary>dtc</summary>
		DataContributor = 80,
		/// <summary>dte</summary>
		Dedicatee = 81,
		/// <summary>dtm</summary>
		DataManager = 82,
		/// <summary>dto</summary>
		Dedicator = 83,
		/// <summary>dub</summary>
		DubiousAuthor = 84,
		/// <summary>edt</summary>
		Editor = 85,
		/// <summary>egr</summary>
		Engraver = 86,
		/// <summary>elg</summary>
		Electrician = 87,
		/// <summary>elt</summary>
		Electrotyper = 88,
		/// <summary>eng</summary>
		Engineer = 89,
		/// <summary>etr</summary>
		Etcher = 90,
		/// <summary>exp</summary>
		Expert = 91,
		/// <summary>fac</summary>
		Facsimilist = 92,
		/// <summary>fld</summary>
		FieldDirector = 93,
		/// <summary>flm</summary>
		FilmEditor = 94,
		/// <summary>fmo</summary>
		FormerOwner = 95,
		/// <summary>fnd</summary>
		Funder = 96,
		/// <summary>fpy</summary>
		FirstParty = 97,
		/// <summary>frg</summary>
		Forger = 98,
		/// <summary>gis</summary>
		GeographicInformationSpecialist = 99,
		/// <summary>hnr</summary>
		Honoree = 100,
		/// <summary>hst</summary>
		Host = 101,
		/// <summary>ill</summary>
		Illustrator = 102,
		/// <summary>ilu</summary>
		Illuminator = 103,
		/// <summary>ins</summary>
		Inscriber = 104,
		/// <summary>inv</summary>
		Inventor = 105,
		/// <summary>itr</summary>
		Instrumentalist = 106,
		/// <summary>ive</summary>
		Interviewee = 107,
		/// <summary>ivr</summary>
		Interviewer = 108,
		/// <summary>lbr</summary>
		Laboratory = 109,
		/// <summary>lbt</summary>
		Librettist = 110,
		/// <summary>ldr</summary>
		LaboratoryDirector = 111,
		/// <summary>led</summary>
		Lead = 112,
		/// <summary>lee</summary>
		LibeleeAppellee = 113,
		/// <summary>lel</summary>
		Libelee = 114,
		/// <summary>len</summary>
		Lender = 115,
		/// <summary>let</summary>
		LibeleeAppellant = 116,
		/// <summary>lgd</summary>
		LightingDesigner = 117,
		/// <summary>lie</summary>
		LibelantAppellee = 118,
		/// <summary>lil</summary>
		Libelant = 119,
		/// <summary>lit</summary>
		LibelantAppellant = 120,
		/// <summary>lsa</summary>
		LandscapeArchitect = 121,
		/// <summary>lse</summary>
		Licensee = 122,
		/// <summary>lso</summary>
		Licensor = 123,
		/// <summary>ltg</summary>
		Lithographer = 124,
		/// <summary>lyr</summary>
		Lyricist = 125,
		/// <summary>mcp</summary>
		MusicCopyist = 126,
		/// <summary>mdc</summary>
		MetadataContact = 127,
		/// <summary>mfr</summary>
		Manufacturer = 128,
		/// <summary>mod</summary>
		Moderator = 129,
		/// <summary>mon</summary>
		Monitor = 130,
		/// <summary>mrk</summary>
		MarkupEditor = 131,
		/// <summary>msd</summary>
		MusicalDirector = 132,
		/// <summary>mte</summary>
		MetalEngraver = 133,
		/// <summary>mus</summary>
		Musician = 134,
		/// <summary>nrt</summary>
		Narrator = 135,
		/// <summary>opn</summary>
		Opponent = 136,
		/// <summary>org</summary>
		Originator = 137,
		/// <summary>orm</summary>
		OrganizerOfMeeting = 138,
		/// <summary>oth</summary>
		Other = 139,
		/// <summary>own</summary>
		Owner = 140,
		/// <summary>pat</summary>
		Patron = 141,
		/// <summary>pbd</summary>
		PublishingDirector = 142,
		/// <summary>pbl</summary>
		Publisher = 143,
		/// <summary>pdr</summary>
		ProjectDirector = 144,
		/// <summary>pfr</summary>
		Proofreader = 145,
		/// <summary>pht</summary>
		Photographer = 146,
		/// <summary>plt</summary>
		Platemaker = 147,
		/// <summary>pma</summary>
		PermittingAgency = 148,
		/// <summary>pmn</summary>
		ProductionManager = 149,
		/// <summary>pop</summary>
		PrinterOfPlates = 150,
		/// <summary>ppm</summary>
		Papermaker = 151,
		/// <summary>ppt</summary>
		Puppeteer = 152,
		/// <summary>prc</summary>
		ProcessContact = 153,
		/// <summary>prd</summary>
		ProductionPersonnel = 154,
		/// <summary>prf</summary>
		Performer = 155,
		/// <summary>prg</summary>
		Programmer = 156,
		/// <summary>prm</summary>
		Printmaker = 157,
		/// <summary>pro</summary>
		Producer = 158,
		/// <summary>prt</summary>
		Printer = 159,
		/// <summary>pta</summary>
		PatentApplicant = 160,
		/// <summary>pte</summary>
		PlaintiffAppellee = 161,
		/// <summary>ptf</summary>
		Plaintiff = 162,
		/// <summary>pth</summary>
		PatentHolder = 163,
		/// <summary>ptt</summary>
		PlaintiffAppellant = 164,
		/// <summary>rbr</summary>
		Rubricator = 165,
		/// <summary>rce</summary>
		RecordingEngineer = 166,
		/// <summary>rcp</summary>
		Recipient = 167,
		/// <summary>red</summary>
		Redactor = 168,
		/// <summary>ren</summary>
		Renderer = 169,
		/// <summary>res</summary>
		Researcher = 170,
		/// <summary>rev</summary>
		Reviewer = 171,
		/// <summary>rps</summary>
		Repository = 172,
		/// <summary>rpt</summary>
		Reporter = 173,
		/// <summary>rpy</summary>
		ResponsibleParty = 174,
		/// <summary>rse</summary>
		RespondentAppellee = 175,
		/// <summary>rsg</summary>
		Restager = 176,
		/// <summary>rsp</summary>
		Respondent = 177,
		/// <summary>rst</summary>
		RespondentAppellant = 178,
		/// <summary>rth</summary>
		ResearchTeamHead = 179,
		/// <summary>rtm</summary>
		ResearchTeamMember = 180,
		/// <summary>sad</summary>
		ScientificAdvisor = 181,
		/// <summary>sce</summary>
		Scenarist = 182,
		/// <summary>scl</summary>
		Sculptor = 183,
		/// <summary>scr</summary>
		Scribe = 184,
		/// <summary>sds</summary>
		SoundDesigner = 185,
		/// <summary>sec</summary>
		Secretary = 186,
		/// <summary>sgn</summary>
		Signer = 187,
		/// <summary>sht</summary>
		SupportingHost = 188,
		/// <summary>sng</summary>
		Singer = 189,
		/// <summary>spk</summary>
		Speaker = 190,
		/// <summary>spn</summary>
		Sponsor = 191,
		/// <summary>spy</summary>
		SecondParty = 192,
		/// <summary>srv</summary>
		Surveyor = 193,
		/// <summary>std</summary>
		SetDesigner = 194,
		/// <summary>stl</summary>
		Storyteller = 195,
		/// <summary>stm</summary>
		StageManager = 196,
		/// <summary>stn</summary>
		StandardsBody = 197,
		/// <summary>str</summary>
		Stereotyper = 198,
		/// <summary>tcd</summary>
		TechnicalDirector = 199,
		/// <summary>tch</summary>
		Teacher = 200,
		/// <summary>ths</summary>
		ThesisAdvisor = 201,
		/// <summary>trc</summary>
		Transcriber = 202,
		/// <summary>trl</summary>
		Translator = 203,
		/// <summary>tyd</summary>
		TypeDesigner = 204,
		/// <summary>tyg</summary>
		Typographer = 205,
		/// <summary>vdg</summary>
		Videographer = 206,
		/// <summary>voc</summary>
		Vocalist = 207,
		/// <summary>wam</summary>
		WriterOfAccompanyingMaterial = 208,
		/// <summary>wdc</summary>
		Woodcutter = 209,
		/// <summary>wde</summary>
		WoodEngraver = 210,
		/// <summary>wit</summary>
		Witness = 211,
	}
}
