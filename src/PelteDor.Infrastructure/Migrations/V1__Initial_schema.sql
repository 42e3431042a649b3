-- Initial schema for PelteDor.
-- Safe to rerun: tables and indexes use IF NOT EXISTS, seeds use ON CONFLICT DO NOTHING.
-- timestamptz holds values written with NOW() or DateTime.UtcNow,
-- timestamp (without time zone) holds dates entered by users.

-- Back-office accounts
CREATE TABLE IF NOT EXISTS admin_users (
    id             SERIAL PRIMARY KEY,
    username       VARCHAR(100) NOT NULL UNIQUE,
    password_hash  TEXT         NOT NULL,
    last_login_at  TIMESTAMPTZ,
    created_at     TIMESTAMPTZ  NOT NULL DEFAULT NOW()
);

-- Blog
CREATE TABLE IF NOT EXISTS categories (
    id          SERIAL PRIMARY KEY,
    name        VARCHAR(100) NOT NULL,
    slug        VARCHAR(200) NOT NULL UNIQUE,
    sort_order  INTEGER      NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS blog_posts (
    id               SERIAL PRIMARY KEY,
    title            VARCHAR(300) NOT NULL,
    content          TEXT         NOT NULL,
    slug             VARCHAR(200) NOT NULL,
    category_id      INTEGER REFERENCES categories (id) ON DELETE SET NULL,
    tags             TEXT,
    author_id        INTEGER,
    published_at     TIMESTAMPTZ,
    view_count       INTEGER      NOT NULL DEFAULT 0,
    seo_title        VARCHAR(300),
    seo_description  TEXT,
    thumbnail_url    TEXT,
    is_published     BOOLEAN      NOT NULL DEFAULT FALSE,
    created_at       TIMESTAMPTZ  NOT NULL DEFAULT NOW(),
    updated_at       TIMESTAMPTZ  NOT NULL DEFAULT NOW(),
    deleted_at       TIMESTAMPTZ
);

-- Slugs are unique among live posts only, archived posts keep theirs
CREATE UNIQUE INDEX IF NOT EXISTS ux_blog_posts_slug_live ON blog_posts (slug) WHERE deleted_at IS NULL;
CREATE INDEX IF NOT EXISTS ix_blog_posts_category_id ON blog_posts (category_id);
CREATE INDEX IF NOT EXISTS ix_blog_posts_published_at ON blog_posts (published_at DESC) WHERE deleted_at IS NULL;

-- Clients and website inquiries
CREATE TABLE IF NOT EXISTS clients (
    id            SERIAL PRIMARY KEY,
    name          VARCHAR(100) NOT NULL,
    company_name  VARCHAR(200),
    phone         VARCHAR(50),
    email         VARCHAR(200),
    service_type  VARCHAR(120),
    tax_type      VARCHAR(120),
    status        VARCHAR(50)  NOT NULL DEFAULT 'active',
    source        VARCHAR(120),
    memo          TEXT,
    created_at    TIMESTAMPTZ  NOT NULL DEFAULT NOW(),
    updated_at    TIMESTAMPTZ  NOT NULL DEFAULT NOW()
);

CREATE INDEX IF NOT EXISTS ix_clients_created_at ON clients (created_at DESC);
CREATE INDEX IF NOT EXISTS ix_clients_email ON clients (email);
CREATE INDEX IF NOT EXISTS ix_clients_phone ON clients (phone);

CREATE TABLE IF NOT EXISTS inquiries (
    id            SERIAL PRIMARY KEY,
    name          VARCHAR(100) NOT NULL,
    phone         VARCHAR(50)  NOT NULL,
    email         VARCHAR(200),
    service_type  VARCHAR(120),
    message       TEXT         NOT NULL,
    status        VARCHAR(50)  NOT NULL DEFAULT 'new',
    ip_address    VARCHAR(100),
    client_id     INTEGER REFERENCES clients (id) ON DELETE SET NULL,
    admin_memo    TEXT,
    created_at    TIMESTAMPTZ  NOT NULL DEFAULT NOW(),
    updated_at    TIMESTAMPTZ
);

CREATE INDEX IF NOT EXISTS ix_inquiries_created_at ON inquiries (created_at DESC);
CREATE INDEX IF NOT EXISTS ix_inquiries_status ON inquiries (status);

-- Site content
CREATE TABLE IF NOT EXISTS site_settings (
    key         VARCHAR(100) PRIMARY KEY,
    value       TEXT,
    updated_at  TIMESTAMPTZ  NOT NULL DEFAULT NOW()
);

CREATE TABLE IF NOT EXISTS announcements (
    id            SERIAL PRIMARY KEY,
    title         VARCHAR(300) NOT NULL,
    content       TEXT,
    display_type  VARCHAR(50)  NOT NULL DEFAULT 'banner',
    is_active     BOOLEAN      NOT NULL DEFAULT TRUE,
    starts_at     TIMESTAMPTZ,
    ends_at       TIMESTAMPTZ,
    sort_order    INTEGER      NOT NULL DEFAULT 0,
    created_at    TIMESTAMPTZ  NOT NULL DEFAULT NOW(),
    updated_at    TIMESTAMPTZ  NOT NULL DEFAULT NOW()
);

CREATE TABLE IF NOT EXISTS faqs (
    id          SERIAL PRIMARY KEY,
    question    TEXT         NOT NULL,
    answer      TEXT         NOT NULL,
    category    VARCHAR(120),
    sort_order  INTEGER      NOT NULL DEFAULT 0,
    is_active   BOOLEAN      NOT NULL DEFAULT TRUE,
    created_at  TIMESTAMPTZ  NOT NULL DEFAULT NOW(),
    updated_at  TIMESTAMPTZ  NOT NULL DEFAULT NOW()
);

-- Client records
CREATE TABLE IF NOT EXISTS consultations (
    id                 SERIAL PRIMARY KEY,
    client_id          INTEGER      NOT NULL REFERENCES clients (id) ON DELETE CASCADE,
    consultation_date  TIMESTAMP    NOT NULL,
    service_type       VARCHAR(120),
    summary            TEXT,
    result             VARCHAR(100),
    fee                NUMERIC(18, 2),
    created_at         TIMESTAMPTZ  NOT NULL DEFAULT NOW()
);

CREATE INDEX IF NOT EXISTS ix_consultations_client_id ON consultations (client_id);

CREATE TABLE IF NOT EXISTS portal_users (
    id             SERIAL PRIMARY KEY,
    client_id      INTEGER REFERENCES clients (id) ON DELETE SET NULL,
    email          VARCHAR(200) UNIQUE,
    name           VARCHAR(100),
    phone          VARCHAR(50),
    provider       VARCHAR(50)  NOT NULL DEFAULT 'local',
    provider_id    VARCHAR(200),
    password_hash  TEXT,
    created_at     TIMESTAMPTZ  NOT NULL DEFAULT NOW(),
    UNIQUE (provider, provider_id)
);

CREATE TABLE IF NOT EXISTS tax_filings (
    id           SERIAL PRIMARY KEY,
    client_id    INTEGER      NOT NULL REFERENCES clients (id) ON DELETE CASCADE,
    filing_type  VARCHAR(120) NOT NULL,
    due_date     TIMESTAMP    NOT NULL,
    status       VARCHAR(50)  NOT NULL DEFAULT 'pending',
    memo         TEXT,
    created_at   TIMESTAMPTZ  NOT NULL DEFAULT NOW(),
    updated_at   TIMESTAMPTZ  NOT NULL DEFAULT NOW()
);

CREATE INDEX IF NOT EXISTS ix_tax_filings_client_id ON tax_filings (client_id);
CREATE INDEX IF NOT EXISTS ix_tax_filings_status_due_date ON tax_filings (status, due_date);

CREATE TABLE IF NOT EXISTS companies (
    id              SERIAL PRIMARY KEY,
    company_code    VARCHAR(50)  NOT NULL UNIQUE,
    company_name    VARCHAR(200) NOT NULL,
    contact_person  VARCHAR(100),
    phone           VARCHAR(50),
    email           VARCHAR(200),
    memo            TEXT,
    is_active       BOOLEAN      NOT NULL DEFAULT TRUE,
    created_at      TIMESTAMPTZ  NOT NULL DEFAULT NOW(),
    updated_at      TIMESTAMPTZ  NOT NULL DEFAULT NOW()
);

-- One profile per client
CREATE TABLE IF NOT EXISTS tax_profiles (
    id                      SERIAL PRIMARY KEY,
    client_id               INTEGER      NOT NULL UNIQUE REFERENCES clients (id) ON DELETE CASCADE,
    business_registration   VARCHAR(50),
    business_type           VARCHAR(120),
    establishment_date      TIMESTAMP,
    annual_revenue_range    VARCHAR(100),
    employee_count          INTEGER,
    accounting_method       VARCHAR(100),
    fiscal_year_end         VARCHAR(20),
    last_filing_date        TIMESTAMP,
    next_filing_due_date    TIMESTAMP,
    tax_risk_level          VARCHAR(50)  NOT NULL DEFAULT 'normal',
    previous_audit_history  BOOLEAN      NOT NULL DEFAULT FALSE,
    special_notes           TEXT,
    created_at              TIMESTAMPTZ  NOT NULL DEFAULT NOW(),
    updated_at              TIMESTAMPTZ  NOT NULL DEFAULT NOW()
);

CREATE INDEX IF NOT EXISTS ix_tax_profiles_next_filing_due_date ON tax_profiles (next_filing_due_date);

-- assigned_to holds an admin id, left without a foreign key
CREATE TABLE IF NOT EXISTS tax_filing_schedules (
    id              SERIAL PRIMARY KEY,
    client_id       INTEGER      NOT NULL REFERENCES clients (id) ON DELETE CASCADE,
    filing_type     VARCHAR(120) NOT NULL,
    due_date        TIMESTAMP    NOT NULL,
    filing_year     INTEGER      NOT NULL,
    status          VARCHAR(50)  NOT NULL DEFAULT 'pending',
    assigned_to     INTEGER,
    completed_date  TIMESTAMPTZ,
    notes           TEXT,
    created_at      TIMESTAMPTZ  NOT NULL DEFAULT NOW(),
    updated_at      TIMESTAMPTZ  NOT NULL DEFAULT NOW()
);

CREATE INDEX IF NOT EXISTS ix_tax_filing_schedules_client_id ON tax_filing_schedules (client_id);
CREATE INDEX IF NOT EXISTS ix_tax_filing_schedules_status_due_date ON tax_filing_schedules (status, due_date);

-- activity_time is a TimeSpan, so interval (time would read back as TimeOnly)
-- assigned_consultant holds an admin id, left without a foreign key
CREATE TABLE IF NOT EXISTS consulting_activities (
    id                   SERIAL PRIMARY KEY,
    client_id            INTEGER      NOT NULL REFERENCES clients (id) ON DELETE CASCADE,
    activity_type        VARCHAR(120) NOT NULL,
    activity_date        TIMESTAMP    NOT NULL,
    activity_time        INTERVAL,
    assigned_consultant  INTEGER,
    description          TEXT,
    outcome              TEXT,
    next_followup_date   TIMESTAMP,
    notes                TEXT,
    created_at           TIMESTAMPTZ  NOT NULL DEFAULT NOW(),
    updated_at           TIMESTAMPTZ  NOT NULL DEFAULT NOW()
);

CREATE INDEX IF NOT EXISTS ix_consulting_activities_client_id ON consulting_activities (client_id);
CREATE INDEX IF NOT EXISTS ix_consulting_activities_next_followup_date ON consulting_activities (next_followup_date) WHERE next_followup_date IS NOT NULL;

-- Contracts and billing
CREATE TABLE IF NOT EXISTS contracts (
    id               SERIAL PRIMARY KEY,
    client_id        INTEGER      NOT NULL REFERENCES clients (id) ON DELETE CASCADE,
    contract_number  VARCHAR(100) NOT NULL,
    service_type     VARCHAR(120) NOT NULL,
    contract_date    TIMESTAMP    NOT NULL,
    start_date       TIMESTAMP    NOT NULL,
    end_date         TIMESTAMP,
    monthly_fee      NUMERIC(18, 2),
    total_amount     NUMERIC(18, 2),
    payment_status   VARCHAR(50)  NOT NULL DEFAULT 'pending',
    status           VARCHAR(50)  NOT NULL DEFAULT 'active',
    notes            TEXT,
    created_at       TIMESTAMPTZ  NOT NULL DEFAULT NOW(),
    updated_at       TIMESTAMPTZ  NOT NULL DEFAULT NOW()
);

CREATE INDEX IF NOT EXISTS ix_contracts_client_id ON contracts (client_id);
CREATE INDEX IF NOT EXISTS ix_contracts_status ON contracts (status);

CREATE TABLE IF NOT EXISTS revenue_tracking (
    id              SERIAL PRIMARY KEY,
    client_id       INTEGER      NOT NULL REFERENCES clients (id) ON DELETE CASCADE,
    invoice_number  VARCHAR(100) NOT NULL,
    invoice_date    TIMESTAMP    NOT NULL,
    service_type    VARCHAR(120),
    amount          NUMERIC(18, 2) NOT NULL,
    payment_status  VARCHAR(50)  NOT NULL DEFAULT 'pending',
    payment_date    TIMESTAMP,
    due_date        TIMESTAMP,
    notes           TEXT,
    created_at      TIMESTAMPTZ  NOT NULL DEFAULT NOW(),
    updated_at      TIMESTAMPTZ  NOT NULL DEFAULT NOW()
);

CREATE INDEX IF NOT EXISTS ix_revenue_tracking_client_id ON revenue_tracking (client_id);
CREATE INDEX IF NOT EXISTS ix_revenue_tracking_invoice_date ON revenue_tracking (invoice_date);
CREATE INDEX IF NOT EXISTS ix_revenue_tracking_payment_status ON revenue_tracking (payment_status);

-- Lookup codes for the admin dropdowns, keyed by (code_group, code_value) for the upsert
CREATE TABLE IF NOT EXISTS common_codes (
    code_group  VARCHAR(80)  NOT NULL,
    code_value  VARCHAR(120) NOT NULL,
    code_name   VARCHAR(200) NOT NULL,
    sort_order  INTEGER      NOT NULL DEFAULT 0,
    is_active   BOOLEAN      NOT NULL DEFAULT TRUE,
    PRIMARY KEY (code_group, code_value)
);

-- Status and level values match the literals the code compares with
INSERT INTO common_codes (code_group, code_value, code_name, sort_order, is_active) VALUES
    ('INQUIRY_STATUS', 'new', '신규', 1, TRUE),
    ('INQUIRY_STATUS', 'consulting', '상담중', 2, TRUE),
    ('INQUIRY_STATUS', 'contracted', '계약완료', 3, TRUE),
    ('INQUIRY_STATUS', 'rejected', '거절', 4, TRUE),
    ('INQUIRY_STATUS', 'closed', '종결', 5, TRUE),

    -- Same values as the public contact form
    ('INQUIRY_SERVICE_TYPE', '기장', '사업자 기장', 1, TRUE),
    ('INQUIRY_SERVICE_TYPE', '양도세', '부동산 양도세', 2, TRUE),
    ('INQUIRY_SERVICE_TYPE', '종소세', '종합소득세', 3, TRUE),
    ('INQUIRY_SERVICE_TYPE', '증여상속', '증여상속세', 4, TRUE),
    ('INQUIRY_SERVICE_TYPE', '기타', '기타', 5, TRUE),

    ('CLIENT_STATUS', 'active', '활성', 1, TRUE),
    ('CLIENT_STATUS', 'inactive', '비활성', 2, TRUE),

    -- Clients created from inquiries copy the inquiry service type
    ('CLIENT_SERVICE_TYPE', '기장', '사업자 기장', 1, TRUE),
    ('CLIENT_SERVICE_TYPE', '양도세', '부동산 양도세', 2, TRUE),
    ('CLIENT_SERVICE_TYPE', '종소세', '종합소득세', 3, TRUE),
    ('CLIENT_SERVICE_TYPE', '증여상속', '증여상속세', 4, TRUE),
    ('CLIENT_SERVICE_TYPE', '기타', '기타', 5, TRUE),

    ('CLIENT_TAX_TYPE', '일반과세자', '일반과세자', 1, TRUE),
    ('CLIENT_TAX_TYPE', '간이과세자', '간이과세자', 2, TRUE),
    ('CLIENT_TAX_TYPE', '면세사업자', '면세사업자', 3, TRUE),
    ('CLIENT_TAX_TYPE', '법인사업자', '법인사업자', 4, TRUE),
    ('CLIENT_TAX_TYPE', '비사업자', '비사업자', 5, TRUE),

    -- 홈페이지문의 is the source set for clients created from inquiries
    ('CLIENT_SOURCE', '홈페이지문의', '홈페이지 문의', 1, TRUE),
    ('CLIENT_SOURCE', '소개', '지인 소개', 2, TRUE),
    ('CLIENT_SOURCE', '블로그', '블로그', 3, TRUE),
    ('CLIENT_SOURCE', '전화', '전화 문의', 4, TRUE),
    ('CLIENT_SOURCE', '기타', '기타', 5, TRUE),

    ('FILING_TYPE', '부가가치세', '부가가치세', 1, TRUE),
    ('FILING_TYPE', '종합소득세', '종합소득세', 2, TRUE),
    ('FILING_TYPE', '법인세', '법인세', 3, TRUE),
    ('FILING_TYPE', '원천세', '원천세', 4, TRUE),
    ('FILING_TYPE', '양도소득세', '양도소득세', 5, TRUE),
    ('FILING_TYPE', '증여세', '증여세', 6, TRUE),
    ('FILING_TYPE', '상속세', '상속세', 7, TRUE),

    -- 기타 is the fallback the client detail screen sends
    ('CONSULTING_ACTIVITY_TYPE', '전화상담', '전화 상담', 1, TRUE),
    ('CONSULTING_ACTIVITY_TYPE', '방문상담', '방문 상담', 2, TRUE),
    ('CONSULTING_ACTIVITY_TYPE', '온라인상담', '온라인 상담', 3, TRUE),
    ('CONSULTING_ACTIVITY_TYPE', '서류검토', '서류 검토', 4, TRUE),
    ('CONSULTING_ACTIVITY_TYPE', '기타', '기타', 5, TRUE),

    ('CONTRACT_SERVICE_TYPE', '기장', '기장 대리', 1, TRUE),
    ('CONTRACT_SERVICE_TYPE', '세무조정', '세무 조정', 2, TRUE),
    ('CONTRACT_SERVICE_TYPE', '양도세', '양도세 신고', 3, TRUE),
    ('CONTRACT_SERVICE_TYPE', '증여상속', '증여상속세 신고', 4, TRUE),
    ('CONTRACT_SERVICE_TYPE', '컨설팅', '세무 컨설팅', 5, TRUE),
    ('CONTRACT_SERVICE_TYPE', '기타', '기타', 6, TRUE),

    ('REVENUE_SERVICE_TYPE', '기장', '기장료', 1, TRUE),
    ('REVENUE_SERVICE_TYPE', '세무조정', '세무 조정료', 2, TRUE),
    ('REVENUE_SERVICE_TYPE', '신고대행', '신고 대행', 3, TRUE),
    ('REVENUE_SERVICE_TYPE', '컨설팅', '컨설팅', 4, TRUE),
    ('REVENUE_SERVICE_TYPE', '기타', '기타', 5, TRUE),

    ('BUSINESS_TYPE', '개인', '개인사업자', 1, TRUE),
    ('BUSINESS_TYPE', '법인', '법인사업자', 2, TRUE),

    ('TAX_RISK_LEVEL', 'low', '낮음', 1, TRUE),
    ('TAX_RISK_LEVEL', 'normal', '보통', 2, TRUE),
    ('TAX_RISK_LEVEL', 'high', '높음', 3, TRUE),

    -- Same values as FaqService.Categories
    ('FAQ_CATEGORY', '기장세금신고', '기장·세금신고', 1, TRUE),
    ('FAQ_CATEGORY', '부동산', '부동산', 2, TRUE),
    ('FAQ_CATEGORY', '증여상속', '증여·상속', 3, TRUE),
    ('FAQ_CATEGORY', '기타', '기타', 4, TRUE),

    -- The home page styles urgent and banner, anything else shows as info
    ('ANNOUNCEMENT_DISPLAY_TYPE', 'banner', '배너', 1, TRUE),
    ('ANNOUNCEMENT_DISPLAY_TYPE', 'urgent', '긴급', 2, TRUE),
    ('ANNOUNCEMENT_DISPLAY_TYPE', 'info', '안내', 3, TRUE)
ON CONFLICT (code_group, code_value) DO NOTHING;
