-- License Inspection module: sample rows (dates relative to creation; lookup tables keep a blank row 1 or ' '; RESULT ' ' = no result yet).
INSERT INTO EMPLOYEE (EMPLOYEEID, FIRSTNAME, LASTNAME, EMPNAME, TITLE, ISINSPECTOR, SUPERVISORID, PHONE, EMAIL) VALUES
 (' ', '', '', '', '', 0, ' ', '', ''),
 ('JSMITH', 'Jane', 'Smith', 'Jane Smith', 'Senior Inspector', 1, 'MGARCIA', '555-0101', 'jsmith@example.org'),
 ('BLEE', 'Bob', 'Lee', 'Bob Lee', 'Inspector', 1, 'MGARCIA', '555-0102', 'blee@example.org'),
 ('MGARCIA', 'Maria', 'Garcia', 'Maria Garcia', 'Inspection Supervisor', 1, ' ', '555-0103', 'mgarcia@example.org'),
 ('TCLARK', 'Tom', 'Clark', 'Tom Clark', 'Licensing Clerk', 0, 'MGARCIA', '555-0104', 'tclark@example.org'),
 ('NORIGHTS', 'Nora', 'Rights', 'Nora Rights', 'Inspector (no rights)', 1, 'MGARCIA', '555-0105', 'nrights@example.org');
INSERT INTO EVENTHANDLER (HANDLERKEY, DISPLAYNAME, CLASSNAME, METHODNAME) VALUES
 (1, '', '', ''),
 (2, 'Not on weekends', 'Welririx.CDR.BusinessLicense.ScheduleConditions', 'NotOnWeekend');
INSERT INTO TEMPLATESETUP (PRODFAMILY, DESCRIPT, SHOWASSET) VALUES (2, 'Business License', 1);
INSERT INTO APPGROUP (APPGROUPKEY, APPGROUPNAME, PRODFAMILY, DESCRIPT) VALUES
 (1, ' ', 2, ''), (2, 'Downtown Route', 2, 'Licences inspected on the downtown route'), (3, 'Harbor District', 2, 'Licences by the harbor');
INSERT INTO ADDRESS (ADDRKEY, ADDRNO, STNAME, UNIT, CITY, STATE, ZIP, AREA, PARCELNO) VALUES
 (1, '', '', '', '', '', '', '', ''),
 (2, '120', 'Main St', '', 'Springfield', 'IL', '62701', 'Downtown', '14-22-100-001'),
 (3, '48', 'Elm St', 'B', 'Springfield', 'IL', '62702', 'Downtown', '14-22-101-017'),
 (4, '900', 'Oak Ave', '', 'Springfield', 'IL', '62703', 'North', '14-10-200-004'),
 (5, '5', 'Harbor Rd', '', 'Springfield', 'IL', '62704', 'Harbor', '14-30-300-009'),
 (6, '77', 'Mill Ln', '', 'Springfield', 'IL', '62705', 'South', '14-40-400-002'),
 (7, '301', 'Pine St', '12', 'Springfield', 'IL', '62701', 'Downtown', '14-22-102-030');
UPDATE ADDRESS SET FULLADDR = CASE WHEN ADDRKEY = 1 THEN '' ELSE ADDRNO || ' ' || STNAME || CASE WHEN UNIT <> '' THEN ' Unit ' || UNIT ELSE '' END || ', ' || CITY || ', ' || STATE || ' ' || ZIP END;
INSERT INTO ASSET (ASSETKEY, ASSETID, DESCRIPT) VALUES (1, '', ''), (2, 'SP-104', 'Sign pole at 900 Oak Ave');
INSERT INTO PROCSTATE (PROCSTATEKEY, PROCSTATE, DESCRIPT, ISENDORSEMENT, NEXTPROCSTATEKEY) VALUES
 (1, ' ', '', 0, 1), (2, 'RECEIVED', 'Application Received', 0, 3), (3, 'REVIEW', 'Under Review', 0, 4), (4, 'ISSUED', 'Issued', 0, 1), (5, 'ENDORSE', 'Endorsement Review', 1, 4);
INSERT INTO LICSTATUS (LICSTATUS, DESCRIPT) VALUES
 (' ', ''), ('ACTIVE', 'Active'), ('PENDING', 'Pending'), ('EXPIRED', 'Expired'), ('SUSPENDED', 'Suspended');
INSERT INTO LICTYPE (LICTYPEKEY, LICENSETYPE, DESCRIPT) VALUES
 (1, ' ', ''), (2, 'Food', 'Food service establishment'), (3, 'Retail', 'Retail store'), (4, 'Liquor', 'Liquor licence');
INSERT INTO LICAPP (LICKEY, LICNO, LICTYPEKEY, LICSTATUS, PROCSTATEKEY, ADDRKEY, ASSETKEY, APPGROUPKEY, BUSNAME, DBANAME, TYPEOFBUS, LICCATEGORY, PRIORITY, LOC, COMMENTS, APPLDT, ISSUEDT, EXPDT, GRACEEXPDT, LINEARFROM, LINEARTO) VALUES
 (2, 'BL-2026-0001', 2, 'ACTIVE', 4, 2, 1, 2, 'Blue Door Cafe LLC', 'Blue Door Cafe', 'Restaurant', 'Full service', 'High', 'Ground floor', 'Seats 40 inside, 12 on the terrace', datetime('now','localtime','start of day','-200 days'), datetime('now','localtime','start of day','-150 days'), datetime('now','localtime','start of day','+215 days'), NULL, 0, 0),
 (3, 'BL-2026-0002', 2, 'PENDING', 3, 3, 1, 2, 'Sunrise Bakery Inc', 'Sunrise Bakery', 'Bakery', 'Limited service', 'Normal', 'Unit B', 'New owner, first inspections pending', datetime('now','localtime','start of day','-20 days'), NULL, NULL, datetime('now','localtime','start of day','+30 days'), 0, 0),
 (4, 'BL-2026-0003', 3, 'ACTIVE', 4, 4, 2, 1, 'Corner Hardware Co', 'Corner Hardware', 'Hardware store', 'General retail', 'Normal', 'Corner lot', 'Pole sign on the corner', datetime('now','localtime','start of day','-400 days'), datetime('now','localtime','start of day','-380 days'), datetime('now','localtime','start of day','+350 days'), NULL, 120, 180),
 (5, 'BL-2026-0004', 4, 'ACTIVE', 5, 5, 1, 3, 'Harbor Tavern Ltd', 'Harbor Tavern', 'Tavern', 'On-premises', 'High', 'Pier side', 'Applied for an outdoor patio endorsement', datetime('now','localtime','start of day','-300 days'), datetime('now','localtime','start of day','-280 days'), datetime('now','localtime','start of day','+85 days'), datetime('now','localtime','start of day','+60 days'), 0, 0),
 (6, 'BL-2025-0099', 2, 'EXPIRED', 4, 6, 1, 1, 'Old Mill Diner Corp', 'Old Mill Diner', 'Diner', 'Full service', 'Low', 'Mill building', 'Licence expired; grace period over', datetime('now','localtime','start of day','-800 days'), datetime('now','localtime','start of day','-760 days'), datetime('now','localtime','start of day','-40 days'), datetime('now','localtime','start of day','-10 days'), 0, 0),
 (7, 'BL-2026-0005', 3, 'PENDING', 2, 7, 1, 2, 'Green Leaf Books LLC', 'Green Leaf Books', 'Bookshop', 'General retail', 'Normal', 'Suite 12', 'Application received', datetime('now','localtime','start of day','-5 days'), NULL, NULL, NULL, 0, 0);
INSERT INTO INSPTYPE (INSPTYPEKEY, INSPTYPE, DESCRIPT, LICTYPEKEY, ADDONPROCSTATEKEY, SCHEDHANDLERKEY, DEFAULTHRS, EFFDT, EXPDT) VALUES
 (1, ' ', '', 1, 1, 1, 0, NULL, NULL),
 (2, 'INITIAL', 'Initial health inspection', 2, 1, 1, 2, datetime('now','localtime','start of day','-730 days'), NULL),
 (3, 'FOLLOWUP', 'Follow-up inspection', 2, 1, 1, 1, datetime('now','localtime','start of day','-730 days'), NULL),
 (4, 'FIRE', 'Fire safety inspection (not on weekends)', 2, 1, 2, 1.5, NULL, NULL),
 (5, 'FINAL', 'Final inspection', 2, 1, 1, 1, NULL, NULL),
 (6, 'INITIAL', 'Initial premises inspection', 3, 1, 1, 1, NULL, NULL),
 (7, 'SIGNAGE', 'Signage inspection', 3, 1, 1, 0.5, NULL, NULL),
 (8, 'AUDIT', 'Compliance audit (restricted)', 3, 1, 1, 3, NULL, NULL),
 (9, 'INITIAL', 'Initial premises inspection', 4, 1, 1, 2, NULL, NULL),
 (10, 'ENDORSE', 'Endorsement inspection', 4, 5, 1, 1, NULL, NULL),
 (11, 'OLDCHECK', 'Retired premises check (expired)', 4, 1, 1, 1, datetime('now','localtime','start of day','-1000 days'), datetime('now','localtime','start of day','-30 days'));
INSERT INTO CODEVIOLSTATUS (VIOLSTATUS, DESCRIPT, ISOPEN) VALUES
 (' ', '', 0), ('OPEN', 'Open', 1), ('CORRECTED', 'Corrected on site', 0), ('CLOSED', 'Closed', 0);
INSERT INTO LICINSPRESULT (RESULT, DESCRIPT, RESULTACTION, CHECKPARTIAL, AUTOVIOLSTATUS, EFFDT, EXPDT) VALUES
 (' ', '', 0, 0, ' ', NULL, NULL),
 ('PASS', 'Passed', 0, 0, ' ', datetime('now','localtime','start of day','-730 days'), NULL),
 ('FAIL', 'Failed - re-inspection required', 1, 0, ' ', NULL, NULL),
 ('PARTIAL', 'Partially inspected', 0, 1, ' ', NULL, NULL),
 ('COMPLY', 'Violations corrected', 2, 0, ' ', NULL, NULL),
 ('CLOSED', 'Violations closed', 2, 0, 'CLOSED', NULL, NULL),
 ('NOACCESS', 'No access - re-inspect', 1, 0, ' ', NULL, NULL),
 ('SIGNOK', 'Signage approved', 0, 0, ' ', NULL, NULL),
 ('OLDPASS', 'Passed (retired code)', 0, 0, ' ', datetime('now','localtime','start of day','-1000 days'), datetime('now','localtime','start of day','-30 days'));
INSERT INTO FILTERGROUP (FILTERGROUPKEY, NAME, DESCRIPT, GROUPTYPE, SHOWALLCODE, PRODFAMILY) VALUES
 (2, 'Standard Results', 'Results of routine inspections', 2, 0, 2), (3, 'Signage Results', 'Results of signage inspections', 2, 0, 2), (4, 'All Codes', 'Every result code', 2, 1, 2);
INSERT INTO FILTERGROUPINSPTYPE (FGINSPTYPEKEY, FILTERGROUPKEY, INSPTYPEKEY) VALUES
 (2, 2, 2), (3, 2, 3), (4, 2, 4), (5, 2, 5), (6, 2, 6), (7, 2, 9), (8, 2, 10), (9, 3, 7), (10, 4, 8);
INSERT INTO LICINSPRESULTGRP (RESULTGRPKEY, FILTERGROUPKEY, RESULT) VALUES
 (2, 2, 'PASS'), (3, 2, 'FAIL'), (4, 2, 'PARTIAL'), (5, 2, 'COMPLY'), (6, 2, 'CLOSED'), (7, 2, 'NOACCESS'), (8, 2, 'OLDPASS'), (9, 3, 'SIGNOK'), (10, 3, 'PASS'), (11, 3, 'FAIL');
INSERT INTO LICINSP (LICINSPKEY, LICKEY, INSPTYPEKEY, INSPTYPENO, RESULT, ASSIGNEDTO, INSPECTEDBY, RESULTBY, SCHEDBY, CALLBY, CALLDTTM, SCHEDDTTM, STARTDTTM, COMPLETEDDTTM, RESULTDTTM, LASTMODDTTM, TIMEPREF, COMMENTS, INSPSTATUS, INSPHRS, ODOSTART, ODOSTOP, SAMETRIPINSP, ISSCHEDULED, ISASSIGNED, ISPARTIAL, LOC) VALUES
 (2, 2, 2, 1, 'PASS', 'JSMITH', 'JSMITH', 'JSMITH', 'MGARCIA', 'TCLARK', datetime('now','localtime','start of day','-25 days','+10 hours'), datetime('now','localtime','start of day','-20 days','+9 hours'), datetime('now','localtime','start of day','-20 days','+9 hours'), datetime('now','localtime','start of day','-20 days','+11 hours'), datetime('now','localtime','start of day','-20 days','+11 hours'), datetime('now','localtime','start of day','-20 days','+11 hours'), 'Morning', 'Kitchen clean; all checks passed', 'Complete', 2, 10250, 10262, 0, 1, 1, 0, 'Kitchen and dining room'),
 (3, 2, 3, 1, ' ', 'JSMITH', ' ', ' ', 'MGARCIA', 'TCLARK', datetime('now','localtime','start of day','-3 days','+14 hours'), datetime('now','localtime','start of day','+1 days','+10 hours'), NULL, NULL, NULL, datetime('now','localtime','start of day','-3 days','+14 hours'), 'Morning', 'Check the walk-in cooler', 'Scheduled', 1, 0, 0, 0, 1, 1, 0, 'Walk-in cooler'),
 (4, 2, 4, 1, ' ', 'JSMITH', ' ', ' ', 'MGARCIA', 'TCLARK', datetime('now','localtime','start of day','-2 days','+9 hours'), datetime('now','localtime','start of day','+2 days','+13 hours'), NULL, NULL, NULL, datetime('now','localtime','start of day','-2 days','+9 hours'), 'Afternoon', 'Extinguishers and exits', 'Scheduled', 1.5, 0, 0, 3, 1, 1, 0, 'Whole premises'),
 (5, 3, 2, 1, ' ', 'JSMITH', ' ', ' ', ' ', 'TCLARK', datetime('now','localtime','start of day','-1 days','+11 hours'), NULL, NULL, NULL, NULL, datetime('now','localtime','start of day','-1 days','+11 hours'), 'Any', 'New owner', 'Requested', 2, 0, 0, 0, 0, 1, 0, 'Bakery floor'),
 (6, 3, 5, 1, ' ', ' ', ' ', ' ', ' ', 'TCLARK', datetime('now','localtime','start of day','-1 days','+11 hours'), NULL, NULL, NULL, NULL, datetime('now','localtime','start of day','-1 days','+11 hours'), 'Any', '', 'Requested', 1, 0, 0, 0, 0, 0, 0, 'Bakery floor'),
 (7, 4, 6, 1, ' ', 'BLEE', ' ', ' ', 'MGARCIA', 'TCLARK', datetime('now','localtime','start of day','-4 days','+9 hours'), datetime('now','localtime','start of day','+3 days','+9 hours','+30 minutes'), NULL, NULL, NULL, datetime('now','localtime','start of day','-4 days','+9 hours'), 'Morning', '', 'Scheduled', 1, 0, 0, 0, 1, 1, 0, 'Sales floor'),
 (8, 4, 7, 1, ' ', 'JSMITH', ' ', ' ', 'MGARCIA', 'TCLARK', datetime('now','localtime','start of day','-6 days','+15 hours'), datetime('now','localtime','start of day','+14 hours'), NULL, NULL, NULL, datetime('now','localtime','start of day','-6 days','+15 hours'), 'Afternoon', 'Pole sign height', 'Scheduled', 0.5, 0, 0, 0, 1, 1, 0, 'Corner sign'),
 (9, 4, 8, 1, ' ', 'MGARCIA', ' ', ' ', 'MGARCIA', 'TCLARK', datetime('now','localtime','start of day','-6 days','+15 hours'), datetime('now','localtime','start of day','+5 days','+9 hours'), NULL, NULL, NULL, datetime('now','localtime','start of day','-6 days','+15 hours'), 'Morning', 'Restricted audit', 'Scheduled', 3, 0, 0, 0, 1, 1, 0, 'Back office'),
 (10, 5, 9, 1, 'FAIL', 'JSMITH', 'JSMITH', 'JSMITH', 'MGARCIA', 'TCLARK', datetime('now','localtime','start of day','-12 days','+10 hours'), datetime('now','localtime','start of day','-7 days','+16 hours'), datetime('now','localtime','start of day','-7 days','+16 hours'), datetime('now','localtime','start of day','-7 days','+18 hours'), datetime('now','localtime','start of day','-7 days','+18 hours'), datetime('now','localtime','start of day','-7 days','+18 hours'), 'Evening', 'Dirty ice machine; blocked exit', 'Complete', 2, 20410, 20418, 0, 1, 1, 0, 'Bar and storage'),
 (11, 5, 9, 2, ' ', 'JSMITH', ' ', ' ', 'JSMITH', 'JSMITH', datetime('now','localtime','start of day','-7 days','+18 hours'), datetime('now','localtime','start of day','+4 days','+16 hours'), NULL, NULL, NULL, datetime('now','localtime','start of day','-7 days','+18 hours'), 'Evening', 'Re-inspection of inspection 10', 'Scheduled', 1, 0, 0, 0, 1, 1, 0, 'Bar and storage'),
 (12, 6, 2, 1, ' ', 'JSMITH', ' ', ' ', 'MGARCIA', 'TCLARK', datetime('now','localtime','start of day','-30 days','+9 hours'), datetime('now','localtime','start of day','+1 days','+15 hours'), NULL, NULL, NULL, datetime('now','localtime','start of day','-30 days','+9 hours'), 'Afternoon', 'Licence expired', 'Scheduled', 2, 0, 0, 0, 1, 1, 0, 'Kitchen'),
 (13, 7, 6, 1, ' ', ' ', ' ', ' ', ' ', 'TCLARK', datetime('now','localtime','start of day','-2 days','+10 hours'), NULL, NULL, NULL, NULL, datetime('now','localtime','start of day','-2 days','+10 hours'), 'Any', '', 'Requested', 1, 0, 0, 0, 0, 0, 0, 'Shop'),
 (14, 5, 10, 1, ' ', 'JSMITH', ' ', ' ', 'MGARCIA', 'TCLARK', datetime('now','localtime','start of day','-5 days','+9 hours'), datetime('now','localtime','start of day','+6 days','+11 hours'), NULL, NULL, NULL, datetime('now','localtime','start of day','-5 days','+9 hours'), 'Morning', 'Outdoor patio endorsement', 'Scheduled', 1, 0, 0, 0, 1, 1, 0, 'Patio'),
 (15, 3, 2, 1, 'COMPLY', 'MGARCIA', 'MGARCIA', 'MGARCIA', 'MGARCIA', 'TCLARK', datetime('now','localtime','start of day','-10 days','+9 hours'), datetime('now','localtime','start of day','-3 days','+9 hours'), datetime('now','localtime','start of day','-3 days','+9 hours'), datetime('now','localtime','start of day','-3 days','+10 hours'), datetime('now','localtime','start of day','-3 days','+10 hours'), datetime('now','localtime','start of day','-3 days','+10 hours'), 'Morning', 'Previous owner inspection', 'Complete', 1, 0, 0, 0, 1, 1, 0, 'Bakery floor'),
 (16, 2, 4, 2, ' ', 'BLEE', ' ', ' ', 'MGARCIA', 'TCLARK', datetime('now','localtime','start of day','-1 days','+9 hours'), datetime('now','localtime','start of day','+8 days','+10 hours'), NULL, NULL, NULL, datetime('now','localtime','start of day','-1 days','+9 hours'), 'Morning', '', 'Scheduled', 1.5, 0, 0, 0, 1, 1, 0, 'Whole premises'),
 (17, 4, 6, 2, ' ', 'JSMITH', ' ', ' ', 'MGARCIA', 'TCLARK', datetime('now','localtime','start of day','-1 days','+9 hours'), datetime('now','localtime','start of day','+1 days','+9 hours'), NULL, NULL, NULL, datetime('now','localtime','start of day','-1 days','+9 hours'), 'Morning', 'Stock room check; left partial (stock room locked)', 'Scheduled', 1, 0, 0, 0, 1, 1, 1, 'Stock room');
INSERT INTO ACCESSPATH (ACCESSID, PATH) VALUES
 (1, ' '),
 (2, 'CDR/Business License/Inspection Detail Types/Kitchen Hygiene Checklist/View'),
 (3, 'CDR/Business License/Inspection Detail Types/Temperature Log/View'),
 (4, 'CDR/Business License/Inspection Detail Types/Fire Extinguisher Check/View'),
 (5, 'CDR/Business License/Inspection Detail Types/Sign Dimensions/View'),
 (6, 'CDR/Business License/Inspection Detail Types/Premises Photo/View'),
 (7, 'CDR/Business License/License Detail Types/Seating Capacity/View'),
 (8, 'CDR/Business License/License Detail Types/Opening Hours/View'),
 (9, 'CDR/Business License/License Detail Types/Floor Area/View'),
 (10, 'CDR/Business License/License Detail Types/Liquor Class/View');
INSERT INTO ACCESSPATH (PATH) SELECT substr(PATH, 1, length(PATH) - 4) || A.ACT FROM ACCESSPATH, (SELECT 'Add' AS ACT UNION ALL SELECT 'Delete') A WHERE ACCESSID BETWEEN 2 AND 10 ORDER BY ACCESSID, A.ACT;
WITH LEAF(L) AS (VALUES ('Create Inspection/Create Inspection'), ('Schedule Inspection/Schedule Inspection'),
 ('Record Inspection Results/Record Inspection Results'),
 ('Record Inspection Results/View Inspection Details/View Inspection Details'), ('Record Inspection Results/View Inspection Details/Delete'), ('Record Inspection Results/View Inspection Details/Add'),
 ('Record Inspection Results/View Application Details/View Application Details'), ('Record Inspection Results/View Application Details/Delete'), ('Record Inspection Results/View Application Details/Add'),
 ('Record Inspection Results/View Attachments/View Attachments'), ('Record Inspection Results/View Attachments/Delete'), ('Record Inspection Results/View Attachments/Add'),
 ('Record Inspection Results/View Conditions/View Conditions/View Conditions'), ('Record Inspection Results/View Log/View Log/View Log'),
 ('Record Inspection Results/View Code Violations/View Code Violations/View Code Violations'),
 ('View Inspection/Update'),
 ('View Inspection/View Inspection Details/View Inspection Details'), ('View Inspection/View Inspection Details/Delete'), ('View Inspection/View Inspection Details/Add'),
 ('View Inspection/View License Details/View License Details'), ('View Inspection/View License Details/Delete'), ('View Inspection/View License Details/Add'),
 ('View Inspection/View Attachments/View Attachments'), ('View Inspection/View Attachments/Delete'), ('View Inspection/View Attachments/Add'),
 ('View Inspection/View Log/View Log/View Log'), ('View Inspection/View Code Violations/View Code Violations/View Code Violations'),
 ('View Inspection/View Results/View Results'), ('View Inspection/View Site Property/View Site Property'),
 ('View Inspection/View License Information/View License Information'), ('View Inspection/View License Inspection/View License Inspection'),
 ('View Inspection/View History/View History'), ('View Inspection/View History/Record Results'), ('View Inspection/Action Menu/Record Results'))
INSERT INTO ACCESSPATH (PATH) SELECT 'CDR/Business License/Application Types/' || T.LICENSETYPE || '/Inspection/' || I.INSPTYPE || '/' || LEAF.L
 FROM INSPTYPE I JOIN LICTYPE T ON T.LICTYPEKEY = I.LICTYPEKEY, LEAF WHERE I.INSPTYPEKEY > 1 ORDER BY I.INSPTYPEKEY;
WITH LEAF(L) AS (VALUES ('Inspection/Create Inspection/Create/Status'), ('Inspection/Schedule Inspection/Status'),
 ('Inspection/Record Inspection Results/View/Status'),
 ('Inspection/Record Inspection Results/View Inspection Details/View/Status'), ('Inspection/Record Inspection Results/View Inspection Details/Delete/Status'), ('Inspection/Record Inspection Results/View Inspection Details/Add/Status'),
 ('Inspection/Record Inspection Results/View Application Details/View/Status'), ('Inspection/Record Inspection Results/View Application Details/Delete/Status'), ('Inspection/Record Inspection Results/View Application Details/Add/Status'),
 ('Inspection/Record Inspection Results/View Attachments/View/Status'), ('Inspection/Record Inspection Results/View Attachments/Delete/Status'), ('Inspection/Record Inspection Results/View Attachments/Add/Status'),
 ('Inspection/Record Inspection Results/View Conditions/View Conditions/View/Status'), ('Inspection/Record Inspection Results/View Log/View Log/View/Status'),
 ('Inspection/Record Inspection Results/View Code Violations/View Code Violations/View/Status'),
 ('Inspection/View Inspection/Update/Status'),
 ('Inspection/View Inspection/View Inspection Details/View/Status'), ('Inspection/View Inspection/View Inspection Details/Delete/Status'), ('Inspection/View Inspection/View Inspection Details/Add/Status'),
 ('Inspection/View Inspection/View License Details/View/Status'), ('Inspection/View Inspection/View License Details/Delete/Status'), ('Inspection/View Inspection/View License Details/Add/Status'),
 ('Inspection/View Inspection/View Attachments/View/Status'), ('Inspection/View Inspection/View Attachments/Delete/Status'), ('Inspection/View Inspection/View Attachments/Add/Status'),
 ('Inspection/View Inspection/View Log/View Log/View/Status'), ('Inspection/View Inspection/View Code Violations/View Code Violations/View/Status'),
 ('Inspection/View Inspection/View Results/View/Status'), ('Inspection/View Inspection/View Site Property/View/Status'),
 ('Inspection/View Inspection/View License Information/View/Status'), ('Inspection/View Inspection/View License Inspection/View/Status'),
 ('Inspection/View Inspection/View History/View/Status'), ('Inspection/View Inspection/View History/Record Results/Status'), ('Inspection/View Inspection/Action Menu/Record Results/Status'),
 ('Inspection/Inspection Detail/Add/Status'), ('Inspection/Inspection Detail/Delete/Status'), ('License Detail/Add/Status'), ('License Detail/Delete/Status'))
INSERT INTO ACCESSPATH (PATH) SELECT 'CDR/Business License/Status Codes/' || LEAF.L || '/' || S.LICSTATUS
 FROM LICSTATUS S, LEAF WHERE S.LICSTATUS <> ' ' ORDER BY S.LICSTATUS;
INSERT INTO ACCESSGRANT (EMPLOYEEID, ACCESSID) SELECT E.EMPLOYEEID, P.ACCESSID FROM EMPLOYEE E, ACCESSPATH P
 WHERE E.EMPLOYEEID IN ('JSMITH', 'BLEE', 'MGARCIA', 'TCLARK') AND P.ACCESSID > 1
 AND NOT (E.EMPLOYEEID = 'JSMITH' AND (P.PATH LIKE '%/Inspection/AUDIT/%' OR P.PATH IN ('CDR/Business License/Inspection Detail Types/Fire Extinguisher Check/Delete', 'CDR/Business License/License Detail Types/Liquor Class/Delete')));
INSERT INTO APLICINSPDTLTYPE (APLICINSPDTLTYPEKEY, DESCRIPT, INSPTYPEKEY, ADDONHANDLERKEY, DISPLAYORDER, PAGEPATH, CLASSNAME, ACCESSID) VALUES
 (1, ' ', 1, 1, 0, '', 'null', 1),
 (2, 'Kitchen Hygiene Checklist', 2, 1, 1, '/BusinessLicense/LicenseInspectionDetailLog.aspx', 'Welririx.CDR.BusinessLicense.InspectionDetail', 2),
 (3, 'Temperature Log', 3, 1, 2, '/BusinessLicense/LicenseInspectionDetailLog.aspx', 'Welririx.CDR.BusinessLicense.InspectionDetail', 3),
 (4, 'Fire Extinguisher Check', 4, 2, 3, '/BusinessLicense/LicenseInspectionDetailLog.aspx', 'Welririx.CDR.BusinessLicense.InspectionDetail', 4),
 (5, 'Sign Dimensions', 7, 1, 1, '/BusinessLicense/LicenseInspectionDetailLog.aspx', 'Welririx.CDR.BusinessLicense.InspectionDetail', 5),
 (6, 'Premises Photo', 9, 1, 1, '/BusinessLicense/LicenseInspectionDetailLog.aspx', 'Welririx.CDR.BusinessLicense.InspectionDetail', 6),
 (7, 'Linked Note (no rights item)', 2, 1, 9, '/BusinessLicense/LicenseInspectionDetailLog.aspx', 'Welririx.CDR.BusinessLicense.InspectionDetail', 1);
INSERT INTO LICINSPDTL (LICINSPDTLKEY, LICINSPKEY, APLICINSPDTLTYPEKEY, DESCRIPT, DTLVALUE, COMMENTS, CREATEDTTM) VALUES
 (2, 2, 2, 'Kitchen hygiene checklist', 'All 24 items passed', 'Hand sinks stocked', datetime('now','localtime','start of day','-20 days','+10 hours')),
 (3, 3, 3, 'Walk-in cooler temperature', '3 C', 'Re-check on follow-up', datetime('now','localtime','start of day','-3 days','+14 hours')),
 (4, 4, 4, 'Extinguisher tags', '4 of 4 current', '', datetime('now','localtime','start of day','-2 days','+9 hours')),
 (5, 10, 6, 'Photos of bar area', '6 photos', 'Ice machine and exit', datetime('now','localtime','start of day','-7 days','+17 hours'));
INSERT INTO LICINSPDTLLOG (LICINSPDTLLOGKEY, LICINSPDTLKEY, LOGDTTM, EMPLOYEEID, DESCRIPT) VALUES
 (2, 2, datetime('now','localtime','start of day','-20 days','+10 hours'), 'JSMITH', 'Detail added'),
 (3, 2, datetime('now','localtime','start of day','-20 days','+11 hours'), 'JSMITH', 'Value changed to "All 24 items passed"'),
 (4, 3, datetime('now','localtime','start of day','-3 days','+14 hours'), 'TCLARK', 'Detail added'),
 (5, 5, datetime('now','localtime','start of day','-7 days','+17 hours'), 'JSMITH', 'Detail added'),
 (6, 5, datetime('now','localtime','start of day','-7 days','+18 hours'), 'JSMITH', 'Comment added');
INSERT INTO LICINSPLOG (LICINSPLOGKEY, LICINSPKEY, LOGDTTM, EMPLOYEEID, DESCRIPT) VALUES
 (2, 2, datetime('now','localtime','start of day','-25 days','+10 hours'), 'TCLARK', 'Inspection requested'),
 (3, 2, datetime('now','localtime','start of day','-20 days','+11 hours'), 'JSMITH', 'Result PASS recorded'),
 (4, 10, datetime('now','localtime','start of day','-7 days','+18 hours'), 'JSMITH', 'Result FAIL recorded; re-inspection 11 scheduled'),
 (5, 11, datetime('now','localtime','start of day','-7 days','+18 hours'), 'JSMITH', 'Re-inspection created'),
 (6, 3, datetime('now','localtime','start of day','-3 days','+14 hours'), 'TCLARK', 'Inspection requested');
INSERT INTO LICINSPATTACH (LICINSPATTACHKEY, LICINSPKEY, FILENAME, DESCRIPT, ATTACHDTTM, EMPLOYEEID) VALUES
 (2, 2, 'checklist-2.pdf', 'Signed hygiene checklist', datetime('now','localtime','start of day','-20 days','+11 hours'), 'JSMITH'),
 (3, 10, 'bar-photos.zip', 'Photos of the bar area', datetime('now','localtime','start of day','-7 days','+18 hours'), 'JSMITH');
INSERT INTO LICINSPCODEVIOL (LICINSPCODEVIOLKEY, LICINSPKEY, CODEVIOL, DESCRIPT, VIOLDTTM, VIOLSTATUS, STATUSDTTM, LOC, COMMENTS) VALUES
 (2, 10, 'FC 4-601.11', 'Ice machine not clean', datetime('now','localtime','start of day','-7 days','+17 hours'), 'OPEN', datetime('now','localtime','start of day','-7 days','+17 hours'), 'Bar', 'Clean and sanitize'),
 (3, 10, 'FC 6-501.12', 'Exit blocked by crates', datetime('now','localtime','start of day','-7 days','+17 hours'), 'CORRECTED', datetime('now','localtime','start of day','-7 days','+18 hours'), 'Storage', 'Moved during inspection'),
 (4, 11, 'FC 4-601.11', 'Ice machine not clean (carried over)', datetime('now','localtime','start of day','-7 days','+18 hours'), 'OPEN', datetime('now','localtime','start of day','-7 days','+18 hours'), 'Bar', 'Verify on re-inspection'),
 (5, 15, 'FC 3-501.16', 'Cold holding above 5 C', datetime('now','localtime','start of day','-3 days','+9 hours'), 'CLOSED', datetime('now','localtime','start of day','-3 days','+10 hours'), 'Display case', 'Corrected');
INSERT INTO LICDTLTYPE (LICDTLTYPEKEY, DESCRIPT, LICTYPEKEY, DISPLAYORDER, CLASSNAME, ACCESSID) VALUES
 (1, ' ', 1, 0, 'null', 1),
 (2, 'Seating Capacity', 2, 1, 'Welririx.CDR.BusinessLicense.LicenseDetail', 7),
 (3, 'Opening Hours', 2, 2, 'Welririx.CDR.BusinessLicense.LicenseDetail', 8),
 (4, 'Floor Area', 3, 1, 'Welririx.CDR.BusinessLicense.LicenseDetail', 9),
 (5, 'Liquor Class', 4, 1, 'Welririx.CDR.BusinessLicense.LicenseDetail', 10);
INSERT INTO LICDTL (LICDTLKEY, LICKEY, LICDTLTYPEKEY, DESCRIPT, DTLVALUE, COMMENTS) VALUES
 (2, 2, 2, 'Seating capacity', '52', '40 inside, 12 terrace'),
 (3, 2, 3, 'Opening hours', '07:00-22:00', ''),
 (4, 4, 4, 'Floor area', '350 m2', ''),
 (5, 5, 5, 'Liquor class', 'Class B (beer and wine)', 'Patio endorsement pending');
INSERT INTO ENDORSEMENT (ENDORSEMENTKEY, LICKEY, DESCRIPT, PROCSTATEKEY, APPLDT) VALUES
 (2, 5, 'Outdoor patio service', 5, datetime('now','localtime','start of day','-15 days'));
INSERT INTO ENDORSEACT (ENDORSEACTKEY, ENDORSEMENTKEY, LICKEY, LICINSPKEY, ACTDTTM, DESCRIPT) VALUES
 (2, 2, 5, 14, datetime('now','localtime','start of day','-5 days','+9 hours'), 'Endorsement inspection ENDORSE created');
INSERT INTO CDRCONSTRAINT (CONSTRAINTKEY, CONTROLTYPE, MILESTONEKEY, SETTING) VALUES
 (2, 2, 2, 2), (3, 2, 3, 4), (4, 3, 3, 2), (5, 8, 2, 2), (6, 2, 4, 3);
