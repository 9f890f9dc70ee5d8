-- actWay: the system number counter, one row for each year.
CREATE TABLE actWay
(
    acwYear  INT  NOT NULL,
    acwNo    INT  NOT NULL,
    CONSTRAINT PK_actWay PRIMARY KEY (acwYear)
);
